/*
 * Runs the window where the columns of an imported file are mapped to assortment properties and
 * where the import options are set. Both constructors build the view model around the property
 * grid and a close callback, then load parameters through Ustawienia. That setter copies them into
 * the checkboxes and radio buttons and into a static field shared by every instance. Leaving the
 * options tab or pressing the button writes the control states back to the parameters object and
 * to the application settings. On close, the grid's item becomes PropertyMap.
 */
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using static i_ImpExl2Nexo.Properties.Settings;

namespace i_ImpExl2nexo.Views.ViewsAsortymenty
{
    /// <summary>
    /// Interaction logic for PropertyMappingAsortymenty.xaml
    /// </summary>
    public partial class PropertyMappingAsortymenty : RadWindow
    {
        /// <summary>
        /// View model behind the grid; created once in each constructor and used as DataContext.
        /// </summary>
        private PageSelectPropertyAsortymenty_ViewModel psp;

        public PropertyMappingAsortymenty(string filepath)
        {
            // Must run first: the view model receives radPropertyGrid, and the Ustawienia setter
            // writes to controls, and both are created here.
            InitializeComponent();

            // The grid is passed by ref together with a callback that closes this window, so the
            // view model can fill the grid and end the dialog itself.
            this.psp = new PageSelectPropertyAsortymenty_ViewModel(filepath, ref radPropertyGrid, () => Close());

            // New-file path: parameters come from ParametryClassAsortymenty.DajParametry rather
            // than from a saved profile.
            Ustawienia = ParametryClassAsortymenty.DajParametry();

            this.DataContext = this.psp;
            UstawNazwePliku(filepath);
        }
        public PropertyMappingAsortymenty(ProfilClassAsortymenty PC)
        {
            InitializeComponent();

            // Profile path: the grid is built from the saved profile, and the profile's stored
            // parameters and file path are reused below.
            this.psp = new PageSelectPropertyAsortymenty_ViewModel(PC, ref radPropertyGrid, () => Close());

            Ustawienia = PC.Parametry;

            this.DataContext = this.psp;
            UstawNazwePliku(PC.Parametry.SciezkaDoPliku);
        }

        /// <summary>
        /// Runs before the window closes by any route, including the view model's callback. If the
        /// grid item is null, DialogResult stays unset. If the cast fails, the exception is
        /// swallowed and PropertyMap keeps its previous value.
        /// </summary>
        private void RadWindow_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            try
            {
                PropertyMap = (PropertyClassAsortymenty)this.radPropertyGrid.Item;
                if(PropertyMap != null) DialogResult = true;
            }
            catch { }
        }

        /// <summary>
        /// Filled in RadWindow_PreviewClosed; null until then, or when the grid had no item.
        /// </summary>
        public PropertyClassAsortymenty PropertyMap { get; set; }

        private ParametryClassAsortymenty _param;
        /// <summary>
        /// Assigning a non-null object copies its thirteen flags into the controls and publishes it
        /// through the static Parametry. Assigning null only clears the field, leaving the controls
        /// and the static value unchanged.
        /// </summary>
        public ParametryClassAsortymenty Ustawienia
        {
            get { return _param; }
            set
            {
                _param = value;

                if (value != null)
                {
                    this.cbCecha.IsChecked = _param.AktualizacjaCechy;
                    this.cbZdjecia.IsChecked = _param.AktualizacjaZdjecia;
                    this.cbDostawca.IsChecked = _param.AktualizacjaDostawcy;
                    this.cbGrupy.IsChecked = _param.AktualizacjaUsunGrupyJpk;
                    this.cbProducent.IsChecked = _param.AktualizacjaUsunProducenta;
                    this.cbOdbiorca.IsChecked = _param.AktualizacjaUsunOdbiorce;
                    this.cbKody.IsChecked = _param.AktualizacjaKodyKreskowe;
                    this.cbNoweCechy.IsChecked = _param.DodawanieCechy;
                    this.cbNoweGrupy.IsChecked = _param.DodawanieGrup;
                    this.cbNoweJM.IsChecked = _param.DodawajNowaJM;
                    this.rbSymbol.IsChecked = _param.WyszukajPoSymbolu;
                    this.rbKK.IsChecked = _param.WyszykujPoKodzieKreskowym;
                    this.rbPKK.IsChecked = _param.WyszykujPoPodstawowymKodzieKreskowym;
                    _sParam = value;
                }
            }
        }
        /// <summary>
        /// Static, so the last non-null parameters set through Ustawienia in any instance stay
        /// reachable through Parametry after the window is gone.
        /// </summary>
        private static ParametryClassAsortymenty _sParam;
        public static ParametryClassAsortymenty Parametry
        {
            get { return _sParam;}
            set { _sParam = value;}
        }

        /// <summary>
        /// Sets the header to the text after the last backslash, e.g. C:\dane\towary.xlsx gives
        /// "Ustaw mapowanie dla pliku: towary.xlsx". A path without backslashes is used whole. A
        /// null path throws in Split, which is caught, leaving the header unchanged.
        /// </summary>
        private void UstawNazwePliku(string fullpath) {
            try
            {
                string[] tablePath = fullpath.Split('\\');
                int tablen = tablePath.Length - 1;
                this.Header = "Ustaw mapowanie dla pliku: " + tablePath[tablen];
            }
            catch { }
        }

        /// <summary>
        /// Copies every option control into _param and into Settings.Default. IsChecked.Value
        /// throws if a control is indeterminate, and _param may be null. Either exception is
        /// swallowed, and assignments made before it are kept.
        /// </summary>
        private void RadTabItem_LostFocus(object sender, RoutedEventArgs e) {
            try
            {
                _param.AktualizacjaCechy = this.cbCecha.IsChecked.Value;
                _param.AktualizacjaZdjecia = this.cbZdjecia.IsChecked.Value;
                _param.AktualizacjaDostawcy = this.cbDostawca.IsChecked.Value;
                _param.AktualizacjaUsunGrupyJpk = this.cbGrupy.IsChecked.Value;
                _param.AktualizacjaUsunProducenta = this.cbProducent.IsChecked.Value;
                _param.AktualizacjaUsunOdbiorce = this.cbOdbiorca.IsChecked.Value;
                _param.AktualizacjaKodyKreskowe = this.cbKody.IsChecked.Value;
                _param.DodawanieCechy = this.cbNoweCechy.IsChecked.Value;
                _param.DodawanieGrup = this.cbNoweGrupy.IsChecked.Value;
                _param.DodawajNowaJM = this.cbNoweJM.IsChecked.Value;
                _param.WyszukajPoSymbolu = this.rbSymbol.IsChecked.Value;
                _param.WyszykujPoPodstawowymKodzieKreskowym = this.rbPKK.IsChecked.Value;
                _param.WyszykujPoKodzieKreskowym = this.rbKK.IsChecked.Value;


                // Several settings names differ from the parameter names, e.g. cbCecha goes to
                // AktualizacjaUsunCechy here but to AktualizacjaCechy in _param. Keep both lists
                // matched when adding an option.
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunCechy = cbCecha.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunZdjecia = cbZdjecia.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunDostawce = cbDostawca.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunGrupyJpk = cbGrupy.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunProducenta = cbProducent.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunOdbiorce = cbOdbiorca.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaKodyKreskowe = cbKody.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.DodawanieCechy = cbNoweCechy.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.DodawanieGrup = cbNoweGrupy.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.DodawajNowaJM = cbNoweJM.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = rbSymbol.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoPodstawowymKodzieKreskowym = rbPKK.IsChecked.Value;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoKodzieKreskowym = rbKK.IsChecked.Value;
            }
            catch { }
        }
        /// <summary>
        /// Does the same two-way copy as RadTabItem_LostFocus but without a try block, so a null
        /// _param or an indeterminate control lets the exception propagate.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            _param.AktualizacjaCechy = this.cbCecha.IsChecked.Value;
            _param.AktualizacjaZdjecia = this.cbZdjecia.IsChecked.Value;
            _param.AktualizacjaDostawcy = this.cbDostawca.IsChecked.Value;
            _param.AktualizacjaUsunGrupyJpk = this.cbGrupy.IsChecked.Value;
            _param.AktualizacjaUsunProducenta = this.cbProducent.IsChecked.Value;
            _param.AktualizacjaUsunOdbiorce = this.cbOdbiorca.IsChecked.Value;
            _param.AktualizacjaKodyKreskowe = this.cbKody.IsChecked.Value;
            _param.DodawanieCechy = this.cbNoweCechy.IsChecked.Value;
            _param.DodawanieGrup = this.cbNoweGrupy.IsChecked.Value;
            _param.DodawajNowaJM = this.cbNoweJM.IsChecked.Value;
            _param.WyszukajPoSymbolu = this.rbSymbol.IsChecked.Value;
            _param.WyszykujPoPodstawowymKodzieKreskowym = this.rbPKK.IsChecked.Value;
            _param.WyszykujPoKodzieKreskowym = this.rbKK.IsChecked.Value;


            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunCechy = cbCecha.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunZdjecia = cbZdjecia.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunDostawce = cbDostawca.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunGrupyJpk = cbGrupy.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunProducenta = cbProducent.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunOdbiorce = cbOdbiorca.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaKodyKreskowe = cbKody.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.DodawanieCechy = cbNoweCechy.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.DodawanieGrup = cbNoweGrupy.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.DodawajNowaJM = cbNoweJM.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = rbSymbol.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoPodstawowymKodzieKreskowym = rbPKK.IsChecked.Value;
            i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoKodzieKreskowym = rbKK.IsChecked.Value;
        }
    }
}
