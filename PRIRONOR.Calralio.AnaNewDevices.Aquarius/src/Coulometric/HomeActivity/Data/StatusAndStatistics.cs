/*
 * Adds dPump counters to the status and statistics model inherited from StatusAndStatisticsBase.
 * Initialize runs the base setup first, then builds the dPump counters from the injected property
 * set. It reads their current values from the device, appends them to CountersList, and finally
 * raises a change notification.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.HomeActivity.Data
{
    public class StatusAndStatistics : StatusAndStatisticsBase
    {
        /// <summary>
        /// Supplies the DeviceProperties that InitDPump turns into counters; it is set once in the
        /// constructor.
        /// </summary>
        private readonly IDPumpCounters _dPumpProperties;

        #region Overrides of StatusAndStatisticsBase

        public override async Task Initialize(CancellationToken cancellationToken)
        {
            await base.Initialize(cancellationToken);
            await InitDPump(cancellationToken);
            // Raised after the dPump counters are appended, so listeners see the complete
            // CountersList.
            RaisePropertyChanged(nameof(Initialize));
        }
        #endregion

        private async Task InitDPump(CancellationToken cancellationToken)
        {
            const string caption = "Aquarius:CountersDPump";

            var moduleCounters = await InitializeCounters(ModuleType.dPump, caption, _dPumpProperties.DeviceProperties,
                cancellationToken);

            await UpdateCounterValues(moduleCounters, cancellationToken);

            // Values are read before the counters are appended, so CountersList never holds dPump
            // entries that have not been updated.
            CountersList.AddRange(moduleCounters);
        }

        #region Constructor
        public StatusAndStatistics(IDPumpCounters dPumpPropertyList, IConnectedModuleManager moduleManager,
            IDeviceCommunication deviceCommunication)
            : base(moduleManager, deviceCommunication)
        {
            _dPumpProperties = dPumpPropertyList;
        }

        #endregion
    }
}
