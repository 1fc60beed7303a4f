// Stand-in for Xamarin.Forms, which no package registry here serves: binding contexts, the element tree and name scopes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Bindings here are plain reflection on CLR properties, applied only when the binding context
    /// changes; unlike Xamarin.Forms, there is no BindableProperty and no PropertyChanged, so a
    /// bound property does not follow later changes in its source object.
    /// </summary>
    public class BindableObject
    {
        object bindingContext;
        bool bindingContextSet;
        string bindingContextPath;
        readonly List<KeyValuePair<PropertyInfo, string>> bindings = new List<KeyValuePair<PropertyInfo, string>>();
        internal readonly Dictionary<string, object> AttachedValues = new Dictionary<string, object>();

        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => bindingContext;
            set
            {
                bindingContextSet = true;
                bindingContextPath = null;
                ChangeBindingContext(value);
            }
        }

        // {Binding path} on BindingContext itself reads the parent's context.
        internal void BindBindingContext(string path)
        {
            bindingContextPath = path;
        }

        internal void SetBinding(PropertyInfo property, string path)
        {
            bindings.Add(new KeyValuePair<PropertyInfo, string>(property, path));
            if (bindingContext != null)
                ApplyBinding(property, path);
        }

        internal void InheritBindingContext(object parentContext)
        {
            if (bindingContextPath != null)
                ChangeBindingContext(Evaluate(parentContext, bindingContextPath));
            else if (!bindingContextSet)
                ChangeBindingContext(parentContext);
        }

        void ChangeBindingContext(object value)
        {
            if (Equals(bindingContext, value))
                return;
            bindingContext = value;
            foreach (var binding in bindings)
                ApplyBinding(binding.Key, binding.Value);
            OnBindingContextChanged();
        }

        void ApplyBinding(PropertyInfo property, string path)
        {
            var value = Evaluate(bindingContext, path);
            // A path that gives null leaves the target property as it was in this stub, while a
            // Xamarin.Forms binding passes the null on to the target.
            if (value != null)
                property.SetValue(this, ValueConverter.Convert(value, property.PropertyType, GetType()));
        }

        static object Evaluate(object source, string path)
        {
            foreach (var name in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                source = source?.GetType().GetProperty(name)?.GetValue(source);
            return source;
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Element : BindableObject
    {
        internal NameScope NameScope;

        public Element Parent { get; internal set; }
        public string StyleId { get; set; }

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        public object FindByName(string name)
        {
            for (var element = this; element != null; element = element.Parent)
                if (element.NameScope != null)
                    return element.NameScope.FindByName(name);
            return null;
        }

        internal static IEnumerable<Element> One(Element child) => child == null ? Enumerable.Empty<Element>() : new[] { child };

        internal void Adopt(Element child)
        {
            if (child == null)
                return;
            child.Parent = this;
            child.InheritBindingContext(BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren.ToList())
                child.InheritBindingContext(BindingContext);
            base.OnBindingContextChanged();
        }
    }

    public class VisualElement : Element
    {
        Style style;

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public double Scale { get; set; } = 1;
        public ResourceDictionary Resources { get; set; }
        /// <summary>
        /// Every element returns the same ModalNavigation object, which works on
        /// Application.Current, while in Xamarin.Forms each element's Navigation belongs to that
        /// element.
        /// </summary>
        public INavigation Navigation => ModalNavigation.Instance;

        public Style Style
        {
            get => style;
            set
            {
                style = value;
                value?.Apply(this);
            }
        }

        public event EventHandler<FocusEventArgs> Focused;

        internal void SendFocused()
        {
            Focused?.Invoke(this, new FocusEventArgs());
        }
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    // Children that take their parent and its binding context when added.
    class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        public ElementCollection(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            return (T)element.FindByName(name);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public class NameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public void RegisterName(string name, object scopedElement)
        {
            names.Add(name, scopedElement);
        }

        public object FindByName(string name)
        {
            return names.TryGetValue(name, out var element) ? element : null;
        }
    }
}
