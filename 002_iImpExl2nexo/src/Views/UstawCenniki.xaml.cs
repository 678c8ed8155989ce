/*
 * Passes its tab control to a view model and binds to it. The button saves through the view model
 * and then closes the window with DialogResult true.
 */
using i_ImpExl2nexo.ViewModels;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Okno z zakładkami cenników nexo
    /// </summary>
    public partial class UstawCenniki : RadWindow
    {
        private UstawCenniki_ViewModel vm;

        public UstawCenniki()
        {
            InitializeComponent();

            vm = new UstawCenniki_ViewModel(ref radTab);
            this.DataContext = vm;
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Saving comes first, so an exception here leaves the window open and DialogResult
            // unset.
            vm.btnZapisz_Click();
            this.DialogResult = true;
            this.Close();
        }
    }
}
