/*
 * Keeps the home screen data in step with the core connection. When the activity is activated
 * while connected, or when the core changes state while connected and nothing has been read yet,
 * it reads the instrument info, then the status and statistics. It then builds the two-entry
 * plugin list from the statistics' version values and replaces the context's additional info with
 * both objects. TryUpdateContent wraps UpdateContent so that a failure is logged and leaves
 * IsUpdated false, which lets the next connected state change retry. The CoreStateChanged
 * subscription lasts only from activation to deactivation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using ServiceInterface;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.HomeActivity
{
    /// <summary>
    /// The Cellula home screen: reads the instrument info, the status and statistics and the
    /// installed application plugins while the core is connected, and publishes the status and the
    /// instrument info in the context's additional info, where the reports read them.
    /// </summary>
    public class HomeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private IInstrumentInfo _instrumentInfo;
        private bool _isUpdated;

        /// <summary>
        /// Both dependencies are required. The statistics object is built here over the same device
        /// communication, so it exists before any update reads into it.
        /// </summary>
        public HomeActivity(ICore core, IDeviceCommunication deviceCommunication)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            _core = core;
            _deviceCommunication = deviceCommunication;
            SettingsStatusAndStats = new StatusAndStatistics(deviceCommunication);
            // The texts of the Cellula menu, checklists and records, which also show keys of the balance base.
            LocalizationManager.RegisterResourceManager(CellulaText.ResourceManager, "Cellula");
            LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
        }

        public override string Name => string.Empty;

        /// <summary>
        /// Computed on each read and never raised by itself; Core_CoreStateChanged raises it after
        /// every core state change.
        /// </summary>
        public bool IsConnected => _core.CoreState == CoreState.Connected;

        /// <summary>
        /// True only once every step of UpdateContent has finished; it is set false before the
        /// activation update and after any failed update.
        /// </summary>
        public bool IsUpdated
        {
            get => _isUpdated;
            private set
            {
                _isUpdated = value;
                RaisePropertyChanged(nameof(IsUpdated));
            }
        }

        public IInstrumentInfo InstrumentInfo
        {
            get => _instrumentInfo;
            private set
            {
                _instrumentInfo = value;
                RaisePropertyChanged(nameof(InstrumentInfo));
            }
        }

        /// <summary>
        /// Whether the instrument reports the model the DSM holds for it; null while either is unknown.
        /// </summary>
        public bool? ModelDesignationIsOk
        {
            get
            {
                var dsmModel = _core.Context?.DsmDevice?.ModelName;
                if (InstrumentInfo?.Type == null || dsmModel == null)
                {
                    return null;
                }

                return InstrumentInfo.Type == dsmModel;
            }
        }

        public StatusAndStatistics SettingsStatusAndStats { get; }

        /// <summary>
        /// The cell count applications with their application and algorithm versions.
        /// </summary>
        public ObservableCollection<IPlugin> PluginList { get; } = new ObservableCollection<IPlugin>();

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Subscribing before the first update means state changes that happen while that
            // update is running are also seen.
            _core.CoreStateChanged += Core_CoreStateChanged;
            if (IsConnected)
            {
                // Cleared first so bound views treat the values as not read until this update
                // completes.
                IsUpdated = false;
                await TryUpdateContent(cancellationToken);
            }

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            _core.CoreStateChanged -= Core_CoreStateChanged;
            base.OnDeactivate();
        }

        /// <summary>
        /// The steps run in order and each must finish before the next. The plugin versions come
        /// from the statistics, so InitializeDevice must complete before the list is built. If any
        /// step throws, the later steps are skipped, IsUpdated is not set true, and the exception
        /// reaches the caller.
        /// </summary>
        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            InstrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
            await SettingsStatusAndStats.InitializeDevice(cancellationToken);

            // Clearing first keeps exactly two entries however often this runs.
            PluginList.Clear();
            PluginList.Add(new Plugin
            {
                PluginName = CellulaText.CellCount,
                PluginApplVersion = SettingsStatusAndStats.SWApplicationVersionCellCountProperty.CurrentValue,
                PluginAlgoVersion = SettingsStatusAndStats.SWAlgoVersionCellCountProperty.CurrentValue
            });
            PluginList.Add(new Plugin
            {
                PluginName = CellulaText.CellCountAndViability,
                PluginApplVersion = SettingsStatusAndStats.SWApplicationVersionCellCountAndViabilityProperty.CurrentValue,
                PluginAlgoVersion = SettingsStatusAndStats.SWAlgoVersionCellCountAndViabilityProperty.CurrentValue
            });

            // This removes all additional info, including any not put there by this class, before
            // adding the two entries under these fixed keys.
            _core.Context.AdditionalInfoDictionaries.ClearAllDictionaries();
            _core.Context.AdditionalInfoDictionaries.AddAdditionalInfoDictionary(new Dictionary<string, object>
            {
                { "StatusAndStatistics", SettingsStatusAndStats },
                { "InstrumentInfo", InstrumentInfo }
            });

            IsUpdated = true;
        }

        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            await _deviceCommunication.ReconnectAsync(cancellationToken);
        }

        /// <summary>
        /// An async void event handler. Updates go through TryUpdateContent, so update failures do
        /// not escape here. The read uses the activity's own cancellation token.
        /// </summary>
        private async void Core_CoreStateChanged(object sender, EventArgs e)
        {
            if (IsConnected && !IsUpdated)
            {
                await TryUpdateContent(CancellationTokenSource.Token);
            }

            RaisePropertyChanged(nameof(IsConnected));
        }

        /// <summary>
        /// Never rethrows. Every exception, cancellation included, is logged and marks the content
        /// as not updated.
        /// </summary>
        private async Task TryUpdateContent(CancellationToken cancellationToken)
        {
            try
            {
                await UpdateContent(cancellationToken);
            }
            catch (Exception ex)
            {
                IsUpdated = false;
                Logger.Error("Updating content threw an exception", ex);
            }
        }
    }
}
