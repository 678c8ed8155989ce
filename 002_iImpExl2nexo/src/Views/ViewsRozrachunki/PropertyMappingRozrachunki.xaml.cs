/*
 * Dialog that maps a file's columns to Rozrachunki properties and sets three search options. Both
 * constructors build the property-grid view model with the window's Close as its callback, then
 * load the settings and put the file name in the header. Radio-button choices are copied into the
 * settings object and the application settings when the tab loses focus or the button is clicked.
 * On closing, a non-null grid item becomes PropertyMap and sets DialogResult to true.
 */
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki;
using i_ImpExl2nexo.Models.ModelsRozrachunki;

namespace i_ImpExl2nexo.Views.ViewsRozrachunki
{
    /// <summary>
    /// Logika interakcji dla klasy PropertyMappingRozrachunki.xaml
    /// </summary>
    public partial class PropertyMappingRozrachunki : Telerik.Windows.Controls.RadWindow
    {
        PageSelectPropertyRozrachunki_ViewModel psp;
        private ParametryClassRozrachunki _param;
        /// <summary>
        /// Shared by all instances; holds the last non-null value given to Ustawienia on any
        /// instance and backs the static Parametry property.
        /// </summary>
        private static ParametryClassRozrachunki _sParam;
        public PropertyMappingRozrachunki(string filepath)
        {
            InitializeComponent();

            psp = new PageSelectPropertyRozrachunki_ViewModel(filepath, ref radPropertyGrid, Close);
            // Must come after InitializeComponent, because the Ustawienia setter writes to the
            // radio buttons; a new file starts from the settings DajParametry returns.
            Ustawienia = ParametryClassRozrachunki.DajParametry();
            this.DataContext = psp;
            UstawNazwePliku(filepath);
        }
        public PropertyMappingRozrachunki(i_ImpExl2nexo.Models.ModelsRozrachunki.ProfilClassRozrachunki PC)
        {
            InitializeComponent();

            psp = new PageSelectPropertyRozrachunki_ViewModel(PC, ref radPropertyGrid, Close);            
            Ustawienia = PC.Parametry;
            this.DataContext = psp;
            UstawNazwePliku(PC.Parametry.SciezkaDoPliku);
        }

        public void FinishClick()
        {
            psp.FinishClick();
        }

        private void RadWindow_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            try
            {
                // If the grid holds an object of another type, the cast throws, the catch swallows
                // it and DialogResult stays unset; a null item also leaves it unset.
                PropertyMap = (PropertyClassRozrachunki)radPropertyGrid.Item;
                if (PropertyMap != null)
                {
                    this.DialogResult = true;
                }
            }
            catch
            { }
        }

        public PropertyClassRozrachunki PropertyMap { get; set; }
        public ParametryClassRozrachunki Ustawienia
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
                    rbSymbol.IsChecked = _param.WyszukajPoSymbolu;
                    rbNazwa.IsChecked = _param.WyszukujPoNazwie;
                    rbNIP.IsChecked = _param.WyszukujPoNIP;
                    _sParam = value;
                }
            }
        }
        public static ParametryClassRozrachunki Parametry
        {
            get { return _sParam; }
            set { _sParam = value; }
        }

        private void UstawNazwePliku(string fullpath)
        {
            try
            {
                // Keeps the last backslash-separated segment, so C:\dane\plik.xlsx gives
                // plik.xlsx; a path without backslashes is used whole, and a null path throws
                // inside the try, leaving the header unchanged.
                string[] arr = fullpath.Split('\\');
                int id = arr.Length - 1;
                this.Header = $"Ustaw mapowanie dla pliku: {arr[id]}";
            }
            catch
            { }
        }

        private void RadTabItem_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // IsChecked is bool?, so .Value throws when a button has no state, as does a null
                // _param; the catch then skips the remaining copies.
                _param.WyszukajPoSymbolu = rbSymbol.IsChecked.Value;
                _param.WyszukujPoNazwie = rbNazwa.IsChecked.Value;
                _param.WyszukujPoNIP = rbNIP.IsChecked.Value;

                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = rbSymbol.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie = rbNazwa.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP = rbNIP.IsChecked.Value;
            }
            catch
            { }
        }

        private void RadButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _param.WyszukajPoSymbolu = rbSymbol.IsChecked.Value;
            _param.WyszukujPoNazwie = rbNazwa.IsChecked.Value;
            _param.WyszukujPoNIP = rbNIP.IsChecked.Value;

            i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = rbSymbol.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie = rbNazwa.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP = rbNIP.IsChecked.Value;
        }

    }
}
