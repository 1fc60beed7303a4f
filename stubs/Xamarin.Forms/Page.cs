// Stand-in for Xamarin.Forms, which no package registry here serves: the application, its pages, one modal stack,
// the alerts that wait for the user's answer, resources and styles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        Page mainPage;
        internal readonly List<Page> ModalStack = new List<Page>();
        internal readonly List<Alert> Alerts = new List<Alert>();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get => mainPage;
            set => ChangeTopPage(() => mainPage = value);
        }

        // The modal page on top, else MainPage.
        internal Page TopPage => ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : mainPage;

        internal void ChangeTopPage(Action change)
        {
            var before = TopPage;
            change();
            if (TopPage == before)
                return;
            before?.SendDisappearing();
            TopPage?.SendAppearing();
        }

        internal void SendStart()
        {
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Nothing here calls OnSleep or OnResume; only OnStart runs, through SendStart, while
        /// Xamarin.Forms calls these two as the app goes to the background and comes back.
        /// </summary>
        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }
    }

    class Alert
    {
        public string Title;
        public string Message;
        public string[] Buttons;
        public Action<string> Answer;
    }

    public class Page : VisualElement
    {
        public Thickness Padding { get; set; }
        public string BackgroundImage { get; set; }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        internal void SendAppearing()
        {
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal void SendDisappearing()
        {
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var answer = new TaskCompletionSource<bool>();
            Application.Current.Alerts.Add(new Alert
            {
                Title = title,
                Message = message,
                Buttons = new[] { accept, cancel },
                Answer = button => answer.SetResult(button == accept)
            });
            return answer.Task;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var answer = new TaskCompletionSource<string>();
            Application.Current.Alerts.Add(new Alert
            {
                Title = title,
                Buttons = new[] { destruction }.Concat(buttons).Append(cancel).Where(b => b != null).ToArray(),
                Answer = answer.SetResult
            });
            return answer.Task;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<Element> LogicalChildren => One(content);
    }

    public class TabbedPage : Page
    {
        public TabbedPage()
        {
            Children = new ElementCollection<Page>(this);
        }

        public IList<Page> Children { get; }
        /// <summary>
        /// A plain property in this stub: setting it raises no CurrentPageChanged event, unlike
        /// Xamarin.Forms.
        /// </summary>
        public Page CurrentPage { get; set; }

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    /// <summary>
    /// Only the two modal calls exist here; the Xamarin.Forms interface also has PushAsync,
    /// PopAsync and the rest of page navigation.
    /// </summary>
    public interface INavigation
    {
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    class ModalNavigation : INavigation
    {
        public static readonly ModalNavigation Instance = new ModalNavigation();

        public Task PushModalAsync(Page page)
        {
            var application = Application.Current;
            application.ChangeTopPage(() => application.ModalStack.Add(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var application = Application.Current;
            var page = application.ModalStack.Last();
            application.ChangeTopPage(() => application.ModalStack.Remove(page));
            return Task.FromResult(page);
        }
    }

    public static class Device
    {
        /// <summary>
        /// Fixed to Android and internal here; in Xamarin.Forms RuntimePlatform is public and names
        /// the platform the app really runs on.
        /// </summary>
        internal const string RuntimePlatform = "Android";

        // Set by the platform, which opens the address.
        internal static Action<Uri> UriOpener;

        public static void OpenUri(Uri uri)
        {
            UriOpener?.Invoke(uri);
        }

        /// <summary>
        /// Gives fixed numbers and ignores targetElementType, unlike Xamarin.Forms, where the
        /// platform picks the size for the given element type.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                default:
                    return 14;
            }
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void Apply(BindableObject target)
        {
            foreach (var setter in Setters)
            {
                var property = target.GetType().GetProperty(setter.Property);
                property.SetValue(target, ValueConverter.Convert(setter.Value, property.PropertyType, target.GetType()));
            }
        }
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }
}
