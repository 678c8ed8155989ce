using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Strona końcowa kreatora: przyjęte mapowanie kolumn klienta
    /// </summary>
    public partial class PageFinish : WizardPage
    {
        public PageFinish(ref RadPropertyGrid RPG, ref RadWizard wp)
        {
            InitializeComponent();

            this.DataContext = RPG.Item;
        }
    }
}
