/*
 * Hosts the Stany screen; the view model is created after InitializeComponent and assigned as
 * DataContext, so every binding in the XAML resolves against this one view model instance.
 */
using Microsoft.Win32;
using System.Windows;
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModelsStany;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Logika interakcji dla klasy ctrl_Stany.xaml
    /// </summary>
    public partial class ctrl_Stany : UserControl
    {
        PageChooseFileExcelStany_ViewModel vm;

        public ctrl_Stany()
        {
            InitializeComponent();

            vm = new PageChooseFileExcelStany_ViewModel();

            this.DataContext = vm;
        }
    }
}
