// Stand-in for Telerik UI for WPF: RadPropertyGrid, an editor of the public properties of Item.
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// One row per browsable property of Item, in Display order, labelled with Display.Name. A bool
    /// gets a check box, a property whose converter offers standard values an editable list of
    /// them, a nested object its own grid, anything else a text box; every editor writes back.
    /// </summary>
    public partial class RadPropertyGrid : ContentControl
    {
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(object), typeof(RadPropertyGrid),
            new PropertyMetadata(null, (d, e) => ((RadPropertyGrid)d).Content = new ScrollViewer { Content = Wiersze(e.NewValue) }));

        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        private static StackPanel Wiersze(object item)
        {
            var panel = new StackPanel();
            if (item == null) return panel;

            var wlasciwosci = TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                .OrderBy(p => p.Attributes.OfType<DisplayAttribute>().FirstOrDefault()?.GetOrder() ?? int.MaxValue);
            foreach (var pd in wlasciwosci)
            {
                var wiersz = new DockPanel { Margin = new Thickness(2) };
                var etykieta = new TextBlock { Text = pd.Attributes.OfType<DisplayAttribute>().FirstOrDefault()?.GetName() ?? pd.DisplayName, Width = 200 };
                DockPanel.SetDock(etykieta, Dock.Left);
                wiersz.Children.Add(etykieta);
                wiersz.Children.Add(Edytor(item, pd));
                panel.Children.Add(wiersz);
            }
            return panel;
        }

        private static FrameworkElement Edytor(object item, PropertyDescriptor pd)
        {
            var wiazanie = new Binding(pd.Name) { Source = item, Mode = pd.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            var kontekst = new Kontekst { Instance = item, PropertyDescriptor = pd };

            if (pd.PropertyType == typeof(bool) || pd.PropertyType == typeof(bool?))
            {
                var cb = new CheckBox();
                cb.SetBinding(ToggleButton.IsCheckedProperty, wiazanie);
                return cb;
            }
            if (pd.Converter.GetStandardValuesSupported(kontekst))
            {
                var lista = new ComboBox { IsEditable = true, ItemsSource = pd.Converter.GetStandardValues(kontekst) };
                lista.SetBinding(ComboBox.TextProperty, wiazanie);
                return lista;
            }
            if (pd.PropertyType != typeof(string) && !pd.PropertyType.IsValueType)
            {
                return new RadPropertyGrid { Item = pd.GetValue(item) };
            }
            var tb = new TextBox();
            tb.SetBinding(TextBox.TextProperty, wiazanie);
            return tb;
        }

        /// <summary>
        /// What a converter is told about the edited property.
        /// </summary>
        private partial class Kontekst : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container => null;
            public object GetService(Type serviceType) => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }
    }
}
