/*
 * The view binds to itself and forwards mouse wheel events from an inner control to that control's
 * parent. This lets scrolling over the control reach the enclosing container.
 */
using System.Windows;
using System.Windows.Input;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    public partial class PressureLeakageTestsActivityView : ActivityView
    {
        public PressureLeakageTestsActivityView()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// The wheel event is marked handled so the sender does not consume it. A new
        /// MouseWheelEvent is raised on the logical parent; if that parent is not a UIElement,
        /// nothing is raised. The sender must be a Control, otherwise the cast throws.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((System.Windows.Controls.Control)sender).Parent as UIElement;
                parent?.RaiseEvent(eventArg);
            }
        }
    }
}
