// Stand-in for Telerik UI for WPF: RadGridView on its base GridViewDataControl, both a WPF DataGrid.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public partial class GridViewDataControl : DataGrid
    {
    }
}

namespace Telerik.Windows.Controls
{
    public partial class RadGridView : GridView.GridViewDataControl
    {
    }
}
