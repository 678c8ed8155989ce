using i_ImpExl2Nexo.ViewModel;
using System.Windows;

namespace i_ImpExl2Nexo
{
    /// <summary>
    /// Okno główne: menu, zakładki importów i linia statusu.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            this.DataContext = new MainWindow_ViewModel();
        }
    }
}
