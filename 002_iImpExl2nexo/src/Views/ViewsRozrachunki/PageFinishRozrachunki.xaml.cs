/*
 * Final page of the Rozrachunki wizard: its view model receives the property grid and the wizard
 * by reference, and FinishClick lets outside code forward the finish action to that view model.
 */
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki;

namespace i_ImpExl2nexo.Views.ViewsRozrachunki
{
    /// <summary>
    /// Logika interakcji dla klasy PageFinishRozrachunki.xaml
    /// </summary>
    public partial class PageFinishRozrachunki : WizardPage
    {
        PageFinishRozrachunki_ViewModel pf;

        public PageFinishRozrachunki(ref RadPropertyGrid RPG, ref RadWizard wp)
        {
            InitializeComponent();

            pf = new PageFinishRozrachunki_ViewModel(ref RPG, ref wp);
            this.DataContext = pf;
        }

        public void FinishClick()
        {
            pf.FinishButton_Click();
        }
    }
}
