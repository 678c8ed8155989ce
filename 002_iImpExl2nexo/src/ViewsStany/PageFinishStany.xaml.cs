/*
 * The last wizard page of the stock import. It builds its view model from the shared property grid
 * and wizard and binds to it. FinishClick hands the finish action to that view model.
 */
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModelsStany;

namespace i_ImpExl2nexo.ViewsStany
{
    /// <summary>
    /// Logika interakcji dla klasy PageFinishStany.xaml
    /// </summary>
    public partial class PageFinishStany : WizardPage
    {
        PageFinishStany_ViewModel pf;

        public PageFinishStany(ref RadPropertyGrid RPG, ref RadWizard wp)
        {
            InitializeComponent();

            pf = new PageFinishStany_ViewModel(ref RPG, ref wp);
            this.DataContext = pf;
        }

        public void FinishClick()
        {
            pf.FinishButton_Click();
        }
    }
}
