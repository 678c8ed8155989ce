/*
 * Hosts the Asortymenty screen: after the XAML is built, the control creates its own view model
 * and makes it the DataContext, so every binding in the markup resolves against it.
 */
using Microsoft.Win32;
using System.Windows;
using i_ImpExl2nexo.ViewModels;
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace i_ImpExl2nexo.Views.ViewsAsortymenty
{
    /// <summary>
    /// Logika interakcji dla klasy ctrl_Asortymenty.xaml
    /// </summary>
    public partial class ctrl_Asortymenty : UserControl
    {
        PageChooseFileExcelAsortymenty_ViewModel vm;
        public ctrl_Asortymenty()
        {
            InitializeComponent();

            vm = new PageChooseFileExcelAsortymenty_ViewModel();

            this.DataContext = vm;
        }
    }
}
