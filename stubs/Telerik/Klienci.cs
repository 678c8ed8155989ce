// Stand-in for Telerik UI for WPF: what the client import's mapping dialog sets on RadPropertyGrid.
using System.Windows;

namespace Telerik.Windows.Controls
{
    public partial class RadPropertyGrid
    {
        /// <summary>
        /// Whether nested objects (an address in a mapping) are edited in the grid; the stand-in
        /// always edits them in their own grid.
        /// </summary>
        public Visibility NestedPropertiesVisibility { get; set; }
    }
}
