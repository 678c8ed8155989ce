// Stand-in for Telerik UI for WPF: the controls the program uses as their WPF counterparts.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public partial class RadButton : Button
    {
    }

    public partial class RadProgressBar : ProgressBar
    {
    }

    public partial class RadMenu : Menu
    {
    }

    public partial class RadMenuItem : MenuItem
    {
    }

    public partial class RadTabControl : TabControl
    {
    }

    public partial class RadTabItem : TabItem
    {
    }

    public partial class WizardPage : ContentControl
    {
    }

    /// <summary>
    /// Holds the pages of a wizard.
    /// </summary>
    public partial class RadWizard : Control
    {
        public ObservableCollection<WizardPage> WizardPages { get; } = new ObservableCollection<WizardPage>();
    }
}
