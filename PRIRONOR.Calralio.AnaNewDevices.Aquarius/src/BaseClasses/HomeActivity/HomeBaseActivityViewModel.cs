/*
 * View model for the home screen of a connected device, mostly passing values straight through
 * from HomeBaseActivity. Whenever the activity raises PropertyChanged, it re-announces its own
 * properties and re-checks whether reconnecting is allowed. It turns the core's connection state
 * into a localized ReconnectStatus text. It offers commands to reconnect, refresh the activity's
 * content and open the service manual.
 */
using System;
using System.ComponentModel;
using System.Threading;
using JetBrains.Annotations;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using ServiceInterface;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity
{
    public abstract class HomeBaseActivityViewModel : ObservableObject, IViewModel
    {
        private readonly HomeBaseActivity _activity;
        private readonly ICore _core;
        private readonly IMediaManager _mediaManager;
        private string _reconnectStatus = "";
        /// <summary>
        /// False while a refresh is running, which disables RefreshCommand so a second refresh
        /// cannot start on top of the first.
        /// </summary>
        private bool _canRefresh = true;

        public string Name
        {
            get { return _activity.Name; }
        }

        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            private set
            {
                // Skipping equal values avoids raising PropertyChanged when the text has not
                // changed.
                if (_reconnectStatus == value)
                    return;
                _reconnectStatus = value;
                RaisePropertyChanged(nameof(ReconnectStatus));
            }
        }

        public bool IsConnected
        {
            get { return _activity.IsConnected; }
        }

        public bool IsNotConnected
        {
            get { return !_activity.IsConnected; }
        }

        public bool IsConnectedAndUpdated
        {
            get { return _activity.IsConnected && _activity.IsUpdated; }
        }

        public IInstrumentInfo InstrumentInfo
        {
            get { return _activity.InstrumentInfo; }
        }

        public DateTime LastServiceDate
        {
            get { return _activity.LastServiceDate; }
        }

        public DateTime NextServiceDate
        {
            get { return _activity.NextServiceDate; }
        }

        public ItemStatus AquariusModelStatus
        {
            get { return StatusFromBool(_activity.ModelDesignationIsOk); }
        }

        public DelegateCommand OpenServiceManualCommand { get; }

        public IStatusAndStatisticsBase StatusAndStatistics
        {
            get { return _activity.StatusAndStatistics; }
        }

        public ISystemBaseOverview SystemOverviewSection
        {
            get { return _activity.SystemOverviewSection; }
        }

        public System.Collections.ObjectModel.ObservableCollection<IDevicePropertiesList> CountersList
        {
            get { return StatusAndStatistics.CountersList; }
        }

        /// <summary>
        /// All three dependencies are required. The event subscriptions come last, so both handlers
        /// only run once the fields and commands are set.
        /// </summary>
        public HomeBaseActivityViewModel([NotNull] HomeBaseActivity activity, [NotNull] ICore core, [NotNull] IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));

            _mediaManager = mediaManager;
            _activity = activity;
            _core = core;

            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);

            _activity.PropertyChanged += ActivityOnPropertyChanged;
            _core.CoreStateChanged += OnCoreStateChanged;
        }

        private void OnCoreStateChanged(object sender, EventArgs e)
        {
            switch (_core.CoreState)
            {
                // On reaching Connected the handler detaches itself, so later core state changes
                // no longer update ReconnectStatus.
                case CoreState.Connected:
                    _core.CoreStateChanged -= OnCoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.Connecting:
                    ReconnectStatus = Text.CoreStateConnecting;
                    break;
                case CoreState.Disconnecting:
                    ReconnectStatus = Text.CoreStateDisconnecting;
                    break;
                case CoreState.IdentifyingDevice:
                    ReconnectStatus = Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.LoadingDevice:
                    ReconnectStatus = Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    ReconnectStatus = Text.CoreStateUninitialized;
                    break;
                case CoreState.ScanningForDevice:
                    ReconnectStatus = Text.CoreStateScanningForDevice;
                    break;
                case CoreState.UnloadingDevice:
                    ReconnectStatus = Text.CoreStateUnloadingDevice;
                    break;
                // Disconnected and NoDevice clear the text; any state not listed leaves it as it
                // was.
                case CoreState.Disconnected:
                case CoreState.NoDevice:
                    ReconnectStatus = "";
                    break;
            }
        }

        private void ActivityOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Most properties here read straight from the activity with no field of their own, so
            // any activity change can alter them and they are all announced again.
            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(this.Name));
            // CanReconnect depends on the core state, and this is where the command re-checks it.
            ReconnectCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(this.CountersList));
        }

        /// <summary>
        /// As an async void command handler, it catches any exception from ReconnectAsync and shows
        /// its message through the localized error text instead of letting it escape.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _activity.ReconnectAsync(CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (Exception e)
            {
                ReconnectStatus = string.Format(Text.ConnectionAttemptError, e.Message);
            }
        }

        private bool CanReconnect()
        {
            // Reconnecting is offered only while the core is Disconnected.
            return _core.CoreState == CoreState.Disconnected;
        }

        private async void Refresh()
        {
            try
            {
                // The command is disabled before awaiting and re-enabled in finally, so it comes
                // back even when UpdateContent throws; the error itself is ignored.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch (Exception)
            {
            }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }

        public bool HasServiceManual
        {
            // Checks the same document key that OpenServiceManual opens.
            get { return _mediaManager.IsDocumentAvailable("OsmanthusServiceManualNumber"); }
        }

        /// <summary>
        /// null gives Undefined, true gives Ok and false gives Warning.
        /// </summary>
        private ItemStatus StatusFromBool(bool? status)
        {
            if (status == null)
                return ItemStatus.Undefined;
            if (status == true)
                return ItemStatus.Ok;
            return ItemStatus.Warning;
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument("OsmanthusServiceManualNumber");
        }
    }
}
