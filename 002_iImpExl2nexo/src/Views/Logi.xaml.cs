/*
 * Shows the given log text in a window; the text is set once in the constructor and is not updated
 * later.
 */
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Logi ostatniego importu.
    /// </summary>
    public partial class Logi : RadWindow
    {
        public Logi(string logi)
        {
            InitializeComponent();

            tbLogi.Text = logi;
        }
    }
}
