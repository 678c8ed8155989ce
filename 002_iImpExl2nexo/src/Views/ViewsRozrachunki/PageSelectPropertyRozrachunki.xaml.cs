/*
 * Wizard page that maps columns to Rozrachunki properties, built either from a file path or from a
 * saved profile's settings.
 */
using Telerik.Windows.Controls;
using i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki;

namespace i_ImpExl2nexo.Views.ViewsRozrachunki
{
    /// <summary>
    /// Logika interakcji dla klasy PageSelectPropertyRozrachunki.xaml
    /// </summary>
    public partial class PageSelectPropertyRozrachunki : WizardPage
    {
        PageSelectPropertyRozrachunki_ViewModel psp;

        public PageSelectPropertyRozrachunki(string filepath, ref RadWizard rw)
        {
            InitializeComponent();

            // radPropertyGrid only exists after InitializeComponent; this page's own FinishClick
            // is handed in as the view model's callback, and it in turn calls the view model's
            // FinishClick.
            psp = new PageSelectPropertyRozrachunki_ViewModel(filepath, ref radPropertyGrid, FinishClick);
            this.DataContext = psp;
        }

        public PageSelectPropertyRozrachunki(i_ImpExl2nexo.Models.ModelsRozrachunki.ProfilClassRozrachunki PC, ref RadWizard rw)
        {
            InitializeComponent();

            psp = new PageSelectPropertyRozrachunki_ViewModel(PC, ref radPropertyGrid, FinishClick);
            this.DataContext = psp;
        }

        public void FinishClick()
        {
            psp.FinishClick();
        }
    }
}
