using System.Data;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Podgląd danych wczytanych z arkusza wg mapowania.
    /// </summary>
    public partial class PodgladMapowania : RadWindow
    {
        public PodgladMapowania(DataTable dane)
        {
            InitializeComponent();

            radGridView.ItemsSource = dane?.DefaultView;
        }
    }
}
