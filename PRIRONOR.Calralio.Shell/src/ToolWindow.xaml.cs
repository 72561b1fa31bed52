/*
 * A window that grows or shrinks its UserControl content by the same amount the window itself is
 * resized.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Shell
{
    internal class ToolWindow : Window
    {
        public ToolWindow()
        {
            Loaded += ToolWindow_Loaded;
        }

        private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing only after Loaded skips size changes raised before loading, such as
            // initial sizing.
            SizeChanged += ToolWindow_SizeChanged;
        }

        private void ToolWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var userControl = Content as UserControl;
            if (userControl != null)
            {
                // For example, a window growing from 400 to 450 pixels high raises the control's
                // Height by 50.
                userControl.Height += e.NewSize.Height - e.PreviousSize.Height;
                userControl.Width += e.NewSize.Width - e.PreviousSize.Width;
            }
        }
    }
}
