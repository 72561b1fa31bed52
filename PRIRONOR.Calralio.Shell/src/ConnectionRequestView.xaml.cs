/*
 * Drives a dialog that lets the user reconnect while the core is Disconnected, and closes it when
 * it is done. The view model turns core state changes into a Status text and re-queries its
 * commands. Reconnect asks the core to reconnect, and Cancel flags the dialog as canceled. The
 * view subscribes to the view model's PropertyChanged when its DataContext is set. It closes its
 * window when CoreState becomes Connected or IsCanceled is raised as true.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Shell.Properties;
    using Prism.Commands;

    /// <summary>
    /// Serves as the notification of a Prism interaction request, so Title and Content are what the
    /// dialog shows.
    /// </summary>
    public class ConnectionRequestViewModel : ObservableObject, Prism.Interactivity.InteractionRequest.INotification
    {
        private readonly ICore _core;

        public DelegateCommand ReconnectCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Reads through to the core and stores nothing, so bindings learn of changes only through
        /// the explicit raise in _core_CoreStateChanged.
        /// </summary>
        public CoreState CoreState
        {
            get { return this._core.CoreState; }
        }

        public string Title { get; set; } = LarsText.ConnectionRequestTitle;
        public object Content { get; set; } = LarsText.ConnectionRequestDescription;
        /// <summary>
        /// Status and IsCanceled raise nothing on their own; the view sees them only where
        /// RaisePropertyChanged is called for them.
        /// </summary>
        public string Status { get; private set; } = "";
        /// <summary>
        /// Starts true, so the dialog counts as canceled unless a reconnect is started.
        /// </summary>
        public bool IsCanceled { get; private set; } = true;

        public ConnectionRequestViewModel(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            this._core = core;
            this._core.CoreStateChanged += this._core_CoreStateChanged;

            this.ReconnectCommand = new DelegateCommand(this.Reconnect, this.CanReconnect);
            // Cancel shares the Reconnect guard, so both buttons are enabled only while the core
            // is Disconnected.
            this.CancelCommand = new DelegateCommand(this.Cancel,this.CanReconnect);
        }

        public bool CanReconnect()
        {
            return this._core.CoreState == CoreState.Disconnected;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // Any state not listed leaves Status as it was.
            switch (this._core.CoreState)
            {
                case CoreState.Ready:
                    this.Status = "";
                    break;
                case CoreState.Connected:
                    this.Status = Calralio.Properties.Text.CoreStateConnected;
                    break;
                case CoreState.Connecting:
                    this.Status = Calralio.Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.Disconnecting:
                    this.Status = Calralio.Properties.Text.CoreStateDisconnecting;
                    break;
                case CoreState.Disconnected:
                    this.Status = Calralio.Properties.Text.CoreStateDisconnected;
                    break;
                case CoreState.LoadingDevice:
                    this.Status = Calralio.Properties.Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    this.Status = Calralio.Properties.Text.CoreStateUninitialized;
                    break;
                case CoreState.ScanningForDevice:
                    this.Status = Calralio.Properties.Text.CoreStateScanningForDevice;
                    break;
                case CoreState.IdentifyingDevice:
                    this.Status = Calralio.Properties.Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.UnloadingDevice:
                    this.Status = Calralio.Properties.Text.CoreStateUnloadingDevice;
                    break;

            }
            // Raising CoreState here is what lets the view see Connected and close its window. The
            // commands are re-queried afterwards so they follow the new state.
            this.RaisePropertyChanged(nameof(this.Status));
            this.RaisePropertyChanged(nameof(this.CoreState));
            this.ReconnectCommand.RaiseCanExecuteChanged();
            this.CancelCommand.RaiseCanExecuteChanged();
        }

        private async void Reconnect()
        {
            try
            {
                // Set without a notification, so the view keeps its window open while the
                // reconnect runs.
                this.IsCanceled = false;
                await this._core.ReconnectAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                // A connector error with a message shows that message. Any other failure, or an
                // empty message, shows the generic closed-due-to-error text.
                if (ex is Connector.ConnectorException && !string.IsNullOrEmpty(ex.Message))
                {
                    this.Status = string.Format(Calralio.Properties.Text.ConnectionAttemptError, ex.Message);
                }
                else
                {
                    this.Status = string.Format(Calralio.Properties.Text.ConnectionAttemptError, LarsText.ConnectionClosedDueToError);
                }
                this.RaisePropertyChanged(nameof(this.Status));
                Logger.Error(ex);
                this.IsCanceled = true;
            }
        }

        private void Cancel()
        {
            this.IsCanceled = true;
            // This raise is what makes the view close the window.
            this.RaisePropertyChanged(nameof(this.IsCanceled));
        }

        private static readonly ILogger Logger = new Logging.Logger();
    }

    public partial class ConnectionRequestView : UserControl
    {
        public ConnectionRequestView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Unsubscribes before closing, so later notifications from the same view model no longer
        /// reach a closed view. GetWindow can return null when the control is not in a window,
        /// hence the null-conditional Close.
        /// </summary>
        private void ConnectionRequestView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CoreState")
            {
                ConnectionRequestViewModel viewModel = this.DataContext as ConnectionRequestViewModel;
                if (viewModel != null)
                {
                    if (viewModel.CoreState == CoreState.Connected)
                    {
                        viewModel.PropertyChanged -= this.ConnectionRequestView_PropertyChanged;
                        Window parent = Window.GetWindow(this);
                        parent?.Close();
                    }
                }
            }
            if (e.PropertyName == "IsCanceled")
            {
                ConnectionRequestViewModel viewModel = this.DataContext as ConnectionRequestViewModel;
                if (viewModel != null)
                {
                    if (viewModel.IsCanceled)
                    {
                        viewModel.PropertyChanged -= this.ConnectionRequestView_PropertyChanged;
                        Window parent = Window.GetWindow(this);
                        parent?.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes whenever DataContext becomes a ConnectionRequestViewModel; other values are
        /// ignored.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ConnectionRequestViewModel viewModel = this.DataContext as ConnectionRequestViewModel;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += this.ConnectionRequestView_PropertyChanged;
            }
        }
    }
}
