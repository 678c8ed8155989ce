// Stand-in for Telerik UI for WPF: StyleManager and the themes it keeps.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Keeps the theme chosen for the application and for each element.
    /// </summary>
    public static partial class StyleManager
    {
        /// <summary>
        /// In this stub the application theme and the Theme attached property only store a value,
        /// and no control changes its look. In Telerik UI for WPF, setting either one restyles
        /// Telerik controls: ApplicationTheme applies to the whole application, and SetTheme
        /// applies to the element it is set on.
        /// </summary>
        public static Theme ApplicationTheme { get; set; }

        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(StyleManager));

        public static Theme GetTheme(DependencyObject element)
        {
            return (Theme)element.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject element, Theme value)
        {
            element.SetValue(ThemeProperty, value);
        }
    }

    /// <summary>
    /// A theme is known by its name: the class name without "Theme" (so it can be kept in settings).
    /// </summary>
    [TypeConverter(typeof(ThemeConverter))]
    public partial class Theme
    {
    }

    public partial class ThemeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var nazwa = value as string;
            if (nazwa == null) return base.ConvertFrom(context, culture, value);
            return nazwa.Length == 0 ? null : Activator.CreateInstance(typeof(Theme).Assembly.GetType($"{typeof(Theme).Namespace}.{nazwa}Theme", true));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);
            var nazwa = value?.GetType().Name ?? string.Empty;
            return nazwa.EndsWith("Theme") ? nazwa.Substring(0, nazwa.Length - "Theme".Length) : nazwa;
        }
    }

    public partial class Office_BlackTheme : Theme { }
    public partial class Office_BlueTheme : Theme { }
    public partial class Office_SilverTheme : Theme { }
    public partial class Windows7Theme : Theme { }
    public partial class Windows8Theme : Theme { }
}
