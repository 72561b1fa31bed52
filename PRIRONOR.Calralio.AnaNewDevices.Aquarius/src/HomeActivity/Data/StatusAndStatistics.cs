using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    /// <summary>
    /// Class StatusAndStatistics.
    /// Implements the <see cref="StatusAndStatisticsBase" />
    /// Implements the <see cref="IStatusAndStatistics" />
    /// </summary>
    /// <seealso cref="StatusAndStatisticsBase" />
    /// <seealso cref="IStatusAndStatistics" />
    public class StatusAndStatistics : StatusAndStatisticsBase, IStatusAndStatistics
    {
        private readonly IDDriveCounters _dDriveProperties;
        private readonly IBuretteCounters _buretteProperties;
        private readonly IDPumpCounters _dPumpProperties;
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusAndStatistics"/> class.
        /// </summary>
        /// <param name="dDrivePropertyList">The d drive property list.</param>
        /// <param name="burettePropertyList">The burette property list.</param>
        /// <param name="dPumpPropertyList">The d pump property list.</param>
        /// <param name="moduleManager">The module manager.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        public StatusAndStatistics(IDDriveCounters dDrivePropertyList, IBuretteCounters burettePropertyList, IDPumpCounters dPumpPropertyList, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(moduleManager, deviceCommunication)
        {
            _dDriveProperties = dDrivePropertyList;
            _buretteProperties = burettePropertyList;
            _dPumpProperties = dPumpPropertyList;
        }

        /// <summary>
        /// Initializes the specified cancellation token.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token can be used by other objects or threads to receive notice of cancellation. </param>
        public override async Task Initialize(CancellationToken cancellationToken)
        {
            // The base initialization runs first, before any module counters are added to
            // CountersList.
            await base.Initialize(cancellationToken);
            // Modules are initialized one after another, so CountersList holds D-drive counters,
            // then burette counters, then D-pump counters.
            await InitDDrive(cancellationToken);
            await InitBurette(cancellationToken);
            await InitDPump(cancellationToken);
            // Raised only after all three modules have been added, with the method name as the
            // property name.
            RaisePropertyChanged(nameof(Initialize));
        }

        private async Task InitDDrive(CancellationToken cancellationToken)
        {
	        string moduleName = "Aquarius:CountersDDrive";

            // Each call to DeviceProperties returns a new list, so the values read here are not
            // shared with other readers.
            var currentList = await InitializeCounters(ModuleType.dDrive, moduleName,_dDriveProperties.DeviceProperties,
              cancellationToken);

            var moduleCounters = currentList;

            // Values are read from the device before the counters are added, so CountersList
            // receives entries that already hold their values.
            await UpdateCounterValues(moduleCounters, cancellationToken);

            // Counters are added to the existing list rather than replacing it; calling this a
            // second time adds duplicate entries.
            CountersList.AddRange(moduleCounters);
        }

        private async Task InitBurette(CancellationToken cancellationToken)
        {
            string moduleName = "Aquarius:CountersBurette";

            var currentList = await InitializeCounters(ModuleType.Burette, moduleName,_buretteProperties.DeviceProperties,
             cancellationToken);

            var moduleCounters = currentList;

            await UpdateCounterValues(moduleCounters, cancellationToken);

            CountersList.AddRange(moduleCounters);
        }

        private async Task InitDPump(CancellationToken cancellationToken)
        {
            string moduleName = "Aquarius:CountersDPump";

            var currentList = await InitializeCounters(ModuleType.dPump, moduleName,_dPumpProperties.DeviceProperties,
             cancellationToken);

            var moduleCounters = currentList;

            await UpdateCounterValues(moduleCounters, cancellationToken);

            CountersList.AddRange(moduleCounters);
        }

    }
}
