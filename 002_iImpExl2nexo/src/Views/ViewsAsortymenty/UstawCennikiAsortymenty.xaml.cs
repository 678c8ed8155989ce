/*
 * Shows a dialog for setting price lists, with the view model building its tabs inside radTab. On
 * save, the view model's dictionary of CennikObject values is copied to SlownikCennikow and the
 * window closes with DialogResult true.
 */
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views.ViewsAsortymenty
{
    /// <summary>
    /// Interaction logic for UstawCennikiAsortymenty.xaml
    /// </summary>
    public partial class UstawCennikiAsortymenty : RadWindow
    {
        private UstawCennikiAsortymenty_ViewModel vm;

        public UstawCennikiAsortymenty()
        {
            InitializeComponent();

            // radTab is passed by ref after InitializeComponent has created it, so the view model
            // fills the tab control itself.
            vm = new UstawCennikiAsortymenty_ViewModel(ref radTab);
            this.DataContext = vm;
        }

        private Dictionary<string, CennikObject> _dic;
        /// <summary>
        /// Null until a save succeeds; after that it holds whatever vm.SlownikCennikow returned.
        /// </summary>
        public Dictionary<string, CennikObject> SlownikCennikow
        {
            get { return _dic; }
            set { _dic = value; }
        }

        /// <summary>
        /// If btnZapisz_Click throws, the error is shown, the window stays open and
        /// DialogResult stays unset.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.btnZapisz_Click();
                // Read only after btnZapisz_Click returns, so a failed save leaves the property
                // unchanged.
                SlownikCennikow = vm.SlownikCennikow;
                this.DialogResult = true;
                this.Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Błąd zapisu cenników:\n\n" + ex.Message, "Cenniki", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
    }
}
