// Stand-in for Xamarin.Forms, which no package registry here serves: the views the app shows, with the events
// that their values raise when they change. Nothing is laid out or drawn: the platform lists them as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public class Layout<T> : Layout where T : View
    {
        public Layout()
        {
            Children = new ElementCollection<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
    }

    public class Grid : Layout<View>
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public double RowSpacing { get; set; } = 6;
        public double ColumnSpacing { get; set; } = 6;

        public static void SetRow(BindableObject bindable, int value) => bindable.AttachedValues["Grid.Row"] = value;
        public static void SetColumn(BindableObject bindable, int value) => bindable.AttachedValues["Grid.Column"] = value;
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.AttachedValues["Grid.ColumnSpan"] = value;
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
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

    public class Frame : ContentView
    {
        public Color BorderColor { get; set; }
    }

    public class ScrollView : ContentView
    {
    }

    public class BoxView : View
    {
        public Color Color { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public FormattedString FormattedText { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }

    [ContentProperty("Spans")]
    public class FormattedString
    {
        public IList<Span> Spans { get; } = new List<Span>();

        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
    }

    public class Span
    {
        public string Text { get; set; }
        public double FontSize { get; set; } = 14;
        public Color ForegroundColor { get; set; }
        public string FontFamily { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public FileImageSource Image { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderRadius { get; set; }
        public double BorderWidth { get; set; }
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }

        public event EventHandler Clicked;

        internal bool HasClickHandlers => Clicked != null;

        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Entry : View
    {
        string text;

        public string FontFamily { get; set; }

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                text = value;
                // The event arguments carry no text here, while Xamarin.Forms gives the old and
                // new text in OldTextValue and NewTextValue.
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Switch : View
    {
        bool isToggled;

        public bool IsToggled
        {
            get => isToggled;
            set
            {
                if (isToggled == value)
                    return;
                isToggled = value;
                // ToggledEventArgs has no Value here, while in Xamarin.Forms it carries the
                // switch's new state.
                Toggled?.Invoke(this, new ToggledEventArgs());
            }
        }

        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class Slider : View
    {
        double value;

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;

        public double Value
        {
            get => value;
            set
            {
                var clamped = Math.Min(Math.Max(value, Minimum), Maximum);
                if (this.value == clamped)
                    return;
                this.value = clamped;
                ValueChanged?.Invoke(this, new ValueChangedEventArgs(clamped));
            }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }

    // Shows the items it holds now, each through ItemTemplate with the item as its binding context.
    public class ListView : View
    {
        IEnumerable itemsSource;
        object selectedItem;
        internal readonly List<Cell> Cells = new List<Cell>();

        public DataTemplate ItemTemplate { get; set; }
        public bool HasUnevenRows { get; set; }
        public bool IsPullToRefreshEnabled { get; set; }
        public SeparatorVisibility SeparatorVisibility { get; set; }
        public ListViewCachingStrategy CachingStrategy { get; set; }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged before)
                    before.CollectionChanged -= OnItemsChanged;
                itemsSource = value;
                if (value is INotifyCollectionChanged after)
                    after.CollectionChanged += OnItemsChanged;
                CreateCells();
            }
        }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        internal override IEnumerable<Element> LogicalChildren => Cells;

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateCells();
        }

        void CreateCells()
        {
            Cells.Clear();
            // The template is read only when cells are rebuilt, so an ItemTemplate set after
            // ItemsSource shows nothing until the source or its items change; Xamarin.Forms
            // rebuilds the items when the template changes.
            if (itemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in itemsSource)
            {
                var cell = (Cell)ItemTemplate.CreateContent();
                cell.BindingContext = item;
                Adopt(cell);
                Cells.Add(cell);
            }
        }
    }

    public class Cell : Element
    {
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get => view;
            set
            {
                view = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<Element> LogicalChildren => One(view);
    }

    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate)
        {
            this.loadTemplate = loadTemplate;
        }

        public object CreateContent() => loadTemplate();
    }

    public interface IGestureRecognizer
    {
    }

    public class TapGestureRecognizer : IGestureRecognizer
    {
        public ICommand Command { get; set; }
    }

    public class Command : ICommand
    {
        readonly Action execute;

        public Command(Action execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Handlers added here are dropped and never called, unlike Xamarin.Forms, whose Command
        /// keeps them and raises the event from ChangeCanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }

    public class TextChangedEventArgs : EventArgs
    {
    }

    public class ToggledEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Only the new value is carried here; the Xamarin.Forms class also has OldValue.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double newValue)
        {
            NewValue = newValue;
        }

        public double NewValue { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public object SelectedItem { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Nothing here can set Item, so it is always null, while in Xamarin.Forms the constructor
        /// takes the group and the tapped item.
        /// </summary>
        public object Item { get; }
    }

    public class FocusEventArgs : EventArgs
    {
    }
}
