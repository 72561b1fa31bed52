/*
 * Code-behind for the cover-up view. It binds to itself and hands mouse-wheel input up to the
 * sender's parent, so an inner control does not keep the scroll.
 */
using PRIRONOR.Calralio.Style.Controls;

using System.Windows.Input;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
    public partial class CoverUpsTestActivityView : ActivityView
    {
        public CoverUpsTestActivityView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the view instance itself.
            DataContext = this;
        }

        /// <summary>
        /// Only unhandled events are forwarded. The original is marked handled, and a copy raised
        /// as MouseWheelEvent on the parent element lets the enclosing container scroll.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender,
                };
                (((System.Windows.Controls.Control)sender).Parent as System.Windows.UIElement)?.RaiseEvent(eventArg);
            }
        }
    }
}
