// Stand-in for Telerik UI for WPF: RadWindow (a modal window around its content), DialogParameters
// and WindowPreviewClosedEventArgs.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// ShowDialog shows the control in a WPF window owned by the window of Owner and returns when
    /// it closes. DialogResult is what the window's own code set; PreviewClosed comes before closing.
    /// </summary>
    public partial class RadWindow : ContentControl
    {
        private Window okno;

        public object Header { get; set; }

        public ContentControl Owner { get; set; }

        public bool? DialogResult { get; set; }

        public event EventHandler<WindowPreviewClosedEventArgs> PreviewClosed;

        public void ShowDialog()
        {
            okno = new Window
            {
                Title = Header?.ToString(),
                Content = this,
                // Without a set width the window takes the system's default size.
                SizeToContent = double.IsNaN(Width) ? SizeToContent.Manual : SizeToContent.WidthAndHeight,
                Owner = Owner == null ? null : Window.GetWindow(Owner),
                WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
            };
            okno.Closing += (s, e) => PreviewClosed?.Invoke(this, new WindowPreviewClosedEventArgs());
            okno.ShowDialog();
        }

        public void Close()
        {
            okno?.Close();
        }

        /// <summary>
        /// Shows Content as a message box titled Header.
        /// </summary>
        public static void Alert(DialogParameters parametry)
        {
            MessageBox.Show(parametry.Content?.ToString(), parametry.Header?.ToString());
        }
    }

    public partial class DialogParameters
    {
        public object Header { get; set; }
        public object Content { get; set; }
    }

    public partial class WindowPreviewClosedEventArgs : EventArgs
    {
    }
}
