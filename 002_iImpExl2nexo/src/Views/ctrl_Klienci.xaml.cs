/*
 * A user control that binds to a new client file-choice view model, one per instance; the control
 * itself holds no further logic.
 */
using i_ImpExl2nexo.ViewModels;
using System.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Logika interakcji dla klasy ctrl_Klienci.xaml
    /// </summary>
    public partial class ctrl_Klienci : UserControl
    {
        PageChooseFileExcelKlienci_ViewModel vm;

        public ctrl_Klienci()
        {
            InitializeComponent();

            vm = new PageChooseFileExcelKlienci_ViewModel();

            this.DataContext = vm;
        }
    }
}
