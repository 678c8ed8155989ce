/*
 * Window that maps spreadsheet columns to stock fields and sets how items are looked up. The view
 * model gets the window's Close as its action. On any close, the grid item becomes PropertyMap.
 * Ustawienia fills the radio buttons and check box and also stores the object in the static
 * Parametry, which the import reads. The Settings tab writes the controls back into that same
 * object when it loses focus and when it is saved.
 */
using System.Windows;
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ModelsStany;
using i_ImpExl2nexo.ViewModelsStany;

namespace i_ImpExl2nexo.ViewsStany
{
    /// <summary>
    /// Logika interakcji dla klasy PropertyMappingStany.xaml
    /// </summary>
    public partial class PropertyMappingStany : RadWindow
    {
        PageSelectPropertyStany_ViewModel psp;
        private ParametryClassStany _param;
        /// <summary>
        /// Ostatnie niepuste ustawienia okna mapowania; czyta je import (OperacjeNexoStany.ZapiszStan).
        /// </summary>
        private static ParametryClassStany _sParam;

        public PropertyMappingStany(string filepath)
        {
            InitializeComponent();

            // Close is the view model's action, so the mapping is taken in RadWindow_PreviewClosed
            // and not in the view model.
            psp = new PageSelectPropertyStany_ViewModel(filepath, ref radPropertyGrid, Close);
            // Nowy plik bierze ustawienia zapisane w programie, profil przynosi własne.
            Ustawienia = ParametryClassStany.DajParametry();
            this.DataContext = psp;
            UstawNazwePliku(filepath);
        }
        public PropertyMappingStany(ProfilClassStany PC)
        {
            InitializeComponent();

            psp = new PageSelectPropertyStany_ViewModel(PC, ref radPropertyGrid, Close);
            Ustawienia = PC.Parametry;
            this.DataContext = psp;
            UstawNazwePliku(PC.Parametry.SciezkaDoPliku);
        }

        private void RadWindow_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            try
            {
                // This runs on every close, including the window's own close button, so any close
                // with a non-null grid item counts as accepted. A failed cast is swallowed and
                // leaves DialogResult unset.
                PropertyMap = (PropertyClassStany)radPropertyGrid.Item;
                if (PropertyMap != null)
                {
                    this.DialogResult = true;
                }
            }
            catch
            { }
        }

        public PropertyClassStany PropertyMap { get; set; }
        public ParametryClassStany Ustawienia
        {
            get
            {
                return _param;
            }
            set
            {
                _param = value;
                if (value != null)
                {
                    // IsChecked is bool?, so each bool setting goes straight into its control.
                    rbSymbol.IsChecked = _param.WyszukajPoSymbolu;
                    rbNazwa.IsChecked = _param.WyszukujPoNazwie;
                    rbPKK.IsChecked = _param.WyszykujPoPodstawowymKodzieKreskowym;
                    cbUsluga.IsChecked = _param.NieZnalezioneDodawajJakoUj;
                    _sParam = value;
                }
            }
        }
        /// <summary>
        /// This is the same field that Ustawienia fills; setting it here does not update the
        /// controls of an open window.
        /// </summary>
        public static ParametryClassStany Parametry
        {
            get { return _sParam; }
            set { _sParam = value; }
        }

        private void UstawNazwePliku(string fullpath)
        {
            try
            {
                // The header shows the text after the last backslash, so C:\dane\stany.xlsx gives
                // stany.xlsx. A null path throws inside the try and keeps the previous header.
                string[] arr = fullpath.Split('\\');
                int id = arr.Length - 1;
                this.Header = $"Ustaw mapowanie dla pliku: {arr[id]}";
            }
            catch
            { }
        }

        /// <summary>
        /// Przepisuje wybór z zakładki Ustawienia do parametrów okna (tych samych co statyczne Parametry).
        /// </summary>
        private void UstawParametry()
        {
            // IsChecked.Value throws when a control is indeterminate, and so does a null _param.
            // The LostFocus handler swallows this; the save button does not.
            _param.WyszukajPoSymbolu = rbSymbol.IsChecked.Value;
            _param.WyszukujPoNazwie = rbNazwa.IsChecked.Value;
            _param.WyszykujPoPodstawowymKodzieKreskowym = rbPKK.IsChecked.Value;
            _param.NieZnalezioneDodawajJakoUj = cbUsluga.IsChecked.Value;
        }

        /// <summary>
        /// LostFocus bubbles, so this fires whenever focus leaves a control inside the tab. That
        /// keeps _param, and with it Parametry, in line with the controls.
        /// </summary>
        private void RadTabItem_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UstawParametry();
            }
            catch
            { }
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            UstawParametry();
            // The controls are copied into _param first, so the stored settings match what the
            // window shows.
            ParametryClassStany.ZapiszParametry(_param);
        }
    }
}
