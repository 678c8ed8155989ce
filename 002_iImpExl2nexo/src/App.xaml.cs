using i_ImpExl2Nexo.Properties;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2Nexo
{
    /// <summary>
    /// Start programu: okno główne (StartupUri) w motywie zapisanym w ustawieniach.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The theme must be set before the first window is created.
            StyleManager.ApplicationTheme = Settings.Default.Thema;
            base.OnStartup(e);
        }
    }
}
