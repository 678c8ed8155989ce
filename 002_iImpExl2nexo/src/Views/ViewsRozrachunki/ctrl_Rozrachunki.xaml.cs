/*
 * Hosts the Rozrachunki screen: after the XAML loads, it creates its view model and sets it as
 * DataContext, so the markup's bindings resolve against it.
 */
using i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki;
using System.Windows.Controls;

namespace i_ImpExl2nexo.Views.ViewsRozrachunki
{
    /// <summary>
    /// Logika interakcji dla klasy ctrl_Rozrachunki.xaml
    /// </summary>
    public partial class ctrl_Rozrachunki : UserControl
    {
        PageChooseFileExcelRozrachunki_ViewModel vm;

        public ctrl_Rozrachunki()
        {
            InitializeComponent();

            vm = new PageChooseFileExcelRozrachunki_ViewModel();

            this.DataContext = vm;
        }
    }
}
