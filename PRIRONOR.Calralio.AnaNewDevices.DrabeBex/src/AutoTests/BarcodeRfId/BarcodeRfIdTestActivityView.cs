/*
 * Code-behind for the test activity view: it binds the view to itself and passes mouse-wheel
 * scrolling from inner controls up to their parents.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Input;


namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    public partial class BarcodeRfIdTestActivityView : ActivityView
    {
        /// <summary>
        /// With DataContext set to the view itself, bindings resolve against the view's own
        /// properties.
        /// </summary>
        public BarcodeRfIdTestActivityView()
        {
            InitializeComponent();
            DataContext = this;
        }


        /// <summary>
        /// This is how we implement the real scroll bubbling behavior for MouseWheelEvents
        /// </summary>
        void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the event handled and raises a new MouseWheelEvent on the sender's parent, so
            // an outer scrolling control can scroll. If the parent is not a UIElement, nothing is
            // raised.
            if (!e.Handled)
            {
                e.Handled = true;
                MouseWheelEventArgs wheel = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
                (((System.Windows.Controls.Control)sender).Parent as System.Windows.UIElement)?.RaiseEvent(wheel);
            }
        }
    }
}
