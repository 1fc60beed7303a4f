// Stand-in for Xamarin.Forms, which no package registry here serves: the value types the app and its XAML use,
// and the conversions of XAML's strings into them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public struct Color
    {
        public Color(double r, double g, double b, double a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color Red = new Color(1, 0, 0, 1);
        public static readonly Color Green = new Color(0, 0.5, 0, 1);
        public static readonly Color Blue = new Color(0, 0, 1, 1);
        public static readonly Color Yellow = new Color(1, 1, 0, 1);
        public static readonly Color Orange = new Color(1, 0.65, 0, 1);
        public static readonly Color Pink = new Color(1, 0.75, 0.8, 1);
        public static readonly Color LimeGreen = new Color(0.2, 0.8, 0.2, 1);
        public static readonly Color Purple = new Color(0.5, 0, 0.5, 1);

        // #RRGGBB or #AARRGGBB
        public static Color FromHex(string hex)
        {
            var digits = hex.TrimStart('#');
            // Three- and four-digit forms, which Xamarin.Forms expands digit by digit, are not
            // expanded here but parsed as the whole number.
            var argb = uint.Parse(digits.Length == 6 ? "FF" + digits : digits, NumberStyles.HexNumber);
            return new Color((argb >> 16 & 0xFF) / 255.0, (argb >> 8 & 0xFF) / 255.0, (argb & 0xFF) / 255.0, (argb >> 24) / 255.0);
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public enum LayoutAlignment
    {
        Start, Center, End, Fill
    }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public enum GridUnitType
    {
        Absolute, Star, Auto
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
    }

    public enum Aspect
    {
        AspectFit, AspectFill, Fill
    }

    public enum StackOrientation
    {
        Vertical, Horizontal
    }

    public enum TextAlignment
    {
        Start, Center, End
    }

    public enum SeparatorVisibility
    {
        Default, None
    }

    public enum ListViewCachingStrategy
    {
        RetainElement, RecycleElement
    }

    public enum NamedSize
    {
        Small, Medium, Large
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        /// <summary>
        /// Every string becomes a file source in this stub; Xamarin.Forms turns a string that is an
        /// absolute URI into a URI image source instead.
        /// </summary>
        public static implicit operator ImageSource(string source) => FromFile(source);
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
    }

    // XAML's string values, and bound values, made into the type of the property that takes them.
    static class ValueConverter
    {
        public static object Convert(object value, Type type, Type owner)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var cast = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == value.GetType());
            if (cast != null)
                return cast.Invoke(null, new[] { value });
            if (!(value is string text))
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

            text = text.Trim();
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(double))
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                    ? number
                    : Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), text), owner);
            if (type == typeof(Type))
                return typeof(View).Assembly.GetType("Xamarin.Forms." + text, true);
            if (type == typeof(Color) && text.StartsWith("#"))
                return Color.FromHex(text);
            if (type == typeof(Thickness))
            {
                var sizes = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return sizes.Length == 1 ? new Thickness(sizes[0])
                    : sizes.Length == 2 ? new Thickness(sizes[0], sizes[1])
                    : new Thickness(sizes[0], sizes[1], sizes[2], sizes[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text.Equals("auto", StringComparison.OrdinalIgnoreCase))
                    return GridLength.Auto;
                if (text.EndsWith("*"))
                    return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
                return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
            }
            var named = type.GetField(text, BindingFlags.Public | BindingFlags.Static);
            if (named != null)
                return named.GetValue(null);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
