// Stand-in for the phone, part of the Xamarin.Forms stand-in (no package registry here serves Xamarin.Forms):
// it shows the top page as an indented list of what is visible, numbering what can be used, and takes the
// user's input as commands. Input reaches only what is visible and enabled, with its parents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Xamarin.Forms
{
    public class ConsolePlatform
    {
        const string Commands = "commands: tap N|name, type N|name text, slide N|name value, answer button, back, quit";

        readonly TextWriter output;
        readonly UiContext ui = new UiContext();
        readonly List<Shown> shown = new List<Shown>();
        Application application;

        public ConsolePlatform(TextWriter output)
        {
            this.output = output;
            Device.UriOpener = uri => output.WriteLine("opened " + uri);
        }

        // The phone's back button.
        public Action BackPressed { get; set; }

        public bool Ended { get; private set; }

        public void LoadApplication(Application app)
        {
            application = app;
            Dispatch(app.SendStart);
        }

        // Shows the screen, then reads commands until the input or the application ends.
        public void Run(TextReader input)
        {
            output.Write(Screen());
            string line;
            while (!Ended && (line = input.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                Execute(line);
                output.Write(Ended ? "ended" + Environment.NewLine : Screen());
            }
        }

        public void Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var command = words.FirstOrDefault();
            if (command == "tap" && words.Length == 2)
                Tap(words[1]);
            else if (command == "type" && words.Length >= 2)
                Type(words[1], words.Length == 3 ? words[2] : "");
            else if (command == "slide" && words.Length == 3 && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                Slide(words[1], value);
            else if (command == "answer" && words.Length >= 2)
                Answer(line.Trim().Substring(command.Length).Trim());
            else if (command == "back" && words.Length == 1)
                Back();
            else if (command == "quit" && words.Length == 1)
                Quit();
            else if (command != null)
                output.WriteLine(Commands);
        }

        public void Tap(string target)
        {
            Use(target, element =>
            {
                if (element is Switch toggle)
                    toggle.IsToggled = !toggle.IsToggled;
                else if (element is Button button)
                    button.SendClicked();
                else if (element is Cell cell)
                    ((ListView)cell.Parent).SelectedItem = cell.BindingContext;
                else if (element is View view)
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.Command?.Execute(null);
            });
        }

        public void Type(string target, string text)
        {
            Use(target, element =>
            {
                if (element is Entry entry)
                {
                    entry.SendFocused();
                    entry.Text = text;
                }
                else
                    output.WriteLine("not an entry: " + target);
            });
        }

        public void Slide(string target, double value)
        {
            Use(target, element =>
            {
                if (element is Slider slider)
                    slider.Value = value;
                else
                    output.WriteLine("not a slider: " + target);
            });
        }

        public void Answer(string button)
        {
            var alert = application.Alerts.FirstOrDefault();
            if (alert == null || !alert.Buttons.Contains(button))
            {
                output.WriteLine("no such answer: " + button);
                return;
            }
            application.Alerts.Remove(alert);
            Dispatch(() => alert.Answer(button));
        }

        public void Back()
        {
            if (!Waiting())
                Dispatch(() => BackPressed?.Invoke());
        }

        public void Quit()
        {
            Ended = true;
        }

        public string Screen()
        {
            var text = new StringBuilder();
            shown.Clear();
            Show(application.TopPage, 0, true, text);
            var alert = application.Alerts.FirstOrDefault();
            if (alert != null)
            {
                text.AppendLine("-- " + alert.Title + (alert.Message == null ? "" : ": " + alert.Message) + " --");
                text.AppendLine("answer: " + string.Join(" | ", alert.Buttons));
            }
            return text.ToString();
        }

        void Show(Element element, int depth, bool enabled, StringBuilder text)
        {
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
                return;
            enabled &= visual?.IsEnabled ?? true;
            var what = Describe(element, out var usable);
            if (what != null)
            {
                var number = usable && enabled ? shown.Count(s => s.Number > 0) + 1 : 0;
                shown.Add(new Shown { Element = element, Number = number, Enabled = enabled });
                text.Append(' ', depth * 2)
                    .Append(number > 0 ? "[" + number + "] " : "")
                    .Append(what)
                    .Append(element.StyleId == null ? "" : " #" + element.StyleId)
                    .Append(visual != null && !visual.IsEnabled ? " (disabled)" : "")
                    .AppendLine();
                depth++;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Show(child, depth, enabled, text);
        }

        static string Describe(Element element, out bool usable)
        {
            usable = element is View view && view.GestureRecognizers.Count > 0;
            switch (element)
            {
                case Image image:
                    var file = (image.Source as FileImageSource)?.File;
                    return string.IsNullOrEmpty(file) ? null : file;
                case Label label:
                    return "\"" + (label.Text ?? label.FormattedText?.ToString()) + "\"";
                case Button button:
                    usable = true;
                    return button.Text != null ? "button \"" + button.Text + "\""
                        : button.Image != null ? "button " + button.Image.File
                        : button.HasClickHandlers ? "button" : null;
                case Entry entry:
                    usable = true;
                    return "entry \"" + entry.Text + "\"";
                case Switch toggle:
                    usable = true;
                    return toggle.IsToggled ? "switch on" : "switch off";
                case Slider slider:
                    usable = true;
                    return string.Format(CultureInfo.InvariantCulture, "slider {0} ({1}..{2})", slider.Value, slider.Minimum, slider.Maximum);
                case ListView _:
                    return "list";
                case Cell cell:
                    usable = cell.Parent is ListView;
                    return "cell";
                case Page _:
                case ContentView _ when element.GetType().Assembly != typeof(View).Assembly:
                    return element.GetType().Name;
                default:
                    return null;
            }
        }

        void Use(string target, Action<Element> use)
        {
            if (Waiting())
                return;
            Screen();
            var item = int.TryParse(target, out var number)
                ? shown.FirstOrDefault(s => s.Number == number && number > 0)
                : shown.Where(s => s.Element.StyleId == target).OrderByDescending(s => s.Number > 0).FirstOrDefault();
            if (item == null)
                output.WriteLine("not on the screen: " + target);
            else if (!item.Enabled)
                output.WriteLine("disabled: " + target);
            else
                Dispatch(() => use(item.Element));
        }

        bool Waiting()
        {
            var alert = application.Alerts.FirstOrDefault();
            if (alert != null)
                output.WriteLine("answer first: " + string.Join(" | ", alert.Buttons));
            return alert != null;
        }

        // Runs input as the phone's UI thread does: what the handlers post, awaits resuming, runs before the next input.
        void Dispatch(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                action();
                ui.Drain();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        class Shown
        {
            public Element Element;
            public int Number;
            public bool Enabled;
        }

        class UiContext : SynchronizationContext
        {
            readonly Queue<KeyValuePair<SendOrPostCallback, object>> work = new Queue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                work.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }

            public void Drain()
            {
                while (work.Count > 0)
                {
                    var next = work.Dequeue();
                    next.Key(next.Value);
                }
            }
        }
    }
}
