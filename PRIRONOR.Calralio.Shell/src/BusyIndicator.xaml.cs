/*
 * Shows the busy indicator's content only after the control has stayed visible for half a second,
 * so short busy periods never show it. Becoming visible starts a one-shot DispatcherTimer whose
 * tick reveals ContentControl, and becoming hidden hides ContentControl at once.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class BusyIndicator : UserControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        public BusyIndicator()
        {
            this.InitializeComponent();
            this._timer.Interval = TimeSpan.FromSeconds(0.5);
            this._timer.Tick += this._timer_Tick;
            this.IsVisibleChanged += this.BusyIndicator_IsVisibleChanged;
        }

        private void BusyIndicator_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Stopping first restarts the delay from zero on every change. For example, visible
            // for 0.3 s, hidden, then visible again waits a full 0.5 s before showing anything.
            this._timer.Stop();
            if (this.IsVisible)
            {
                this._timer.Start();
            }
            else
            {
                this.ContentControl.Visibility = Visibility.Hidden;
            }
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            this._timer.Stop();
            this.ContentControl.Visibility = Visibility.Visible;
        }
    }
}
