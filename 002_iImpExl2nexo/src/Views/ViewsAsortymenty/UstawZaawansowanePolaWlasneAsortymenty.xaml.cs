/*
 * Shows a dialog for setting advanced custom fields, with the view model building its tabs inside
 * radTab. On save, the view model's dictionary of PWObject values is copied to SlownikPW and the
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
    /// Interaction logic for UstawZaawansowanePolaWlasneAsortymenty.xaml
    /// </summary>
    public partial class UstawZaawansowanePolaWlasneAsortymenty : RadWindow
    {
        private UstawZaawansowanePolaWlasneAsortymenty_ViewModel vm;

        public UstawZaawansowanePolaWlasneAsortymenty()
        {
            InitializeComponent();

            // radTab is passed by ref only after InitializeComponent has created it, so the view
            // model fills the tab control itself.
            vm = new UstawZaawansowanePolaWlasneAsortymenty_ViewModel(ref radTab);
            this.DataContext = vm;
        }

        private Dictionary<string, PWObject> _dic;
        /// <summary>
        /// Null until a save succeeds; after that it holds whatever vm.SlPW returned.
        /// </summary>
        public Dictionary<string, PWObject> SlownikPW
        {
            get { return _dic; }
            set { _dic = value; }
        }

        /// <summary>
        /// Any exception from btnZapisz_Click is shown, and the window stays open without a
        /// DialogResult.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.btnZapisz_Click();
                // Read only after btnZapisz_Click returns, so a failed save leaves SlownikPW
                // unchanged.
                SlownikPW = vm.SlPW;
                this.DialogResult = true;
                this.Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Błąd zapisu pól własnych:\n\n" + ex.Message, "Pola własne", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
    }
}
