using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.ViewModels;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Okno mapowania zaawansowanych pól własnych klienta, po zakładce na pole
    /// </summary>
    public partial class UstawZaawansowanePolaWlasneKlient : RadWindow
    {
        private UstawZaawansowanePolaWlasneKlient_ViewModel vm;

        public UstawZaawansowanePolaWlasneKlient()
        {
            InitializeComponent();

            vm = new UstawZaawansowanePolaWlasneKlient_ViewModel(ref radTab);
            this.DataContext = vm;
        }

        /// <summary>
        /// Mapowanie pól własnych wg nazwy pola (spacje jako _); czytane, gdy DialogResult jest true
        /// </summary>
        public Dictionary<string, PWObjectKlient> SlownikPW { get; set; }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.btnZapisz_Click();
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
