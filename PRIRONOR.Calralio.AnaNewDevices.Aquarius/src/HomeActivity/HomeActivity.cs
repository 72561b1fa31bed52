using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
    /// <summary>
    /// Class HomeActivity.
    /// Implements the <see cref="HomeBaseActivity" />
    /// </summary>
    /// <seealso cref="HomeBaseActivity" />
    public class HomeActivity : HomeBaseActivity
    {
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeActivity" /> class.
        /// </summary>
        /// <param name="statusAndStatistics">The status and statistics.</param>
        /// <param name="systemOverview">The system overview.</param>
        /// <param name="core">The core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        public HomeActivity(IStatusAndStatistics statusAndStatistics, ISystemOverview systemOverview, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : 
            base(statusAndStatistics, systemOverview, core, deviceCommunication, recordService)
        {
            _core = core;
            _deviceCommunication = deviceCommunication;
        }

        /// <summary>
        /// Updates the content.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token can be used by other objects or threads to receive notice of cancellation. </param>
        public override async Task UpdateContent(CancellationToken cancellationToken)
        {
            // The firmware version is read before any exclusion changes, so a failed read leaves
            // the existing exclusion list untouched.
            var mainDeviceFirmwareVersion = await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceFirmwareVersionPropertyAddress);
            // The cast and the Version parse throw if the property is not a string in the
            // major.minor[.build[.revision]] form.
            var mainVersion = new Version((string)mainDeviceFirmwareVersion);
            var version2 = new Version("2.0.0.0");
            var bigger = mainVersion.CompareTo(version2) >= 0;
            // Exclusions are cleared first so that only one of the two terminal titles is excluded
            // after each refresh.
            _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
            if (bigger)
                _core.Context.DeviceInfoExclusionList.AddExclusion("Aquarius:TerminalTitle");
            else
                _core.Context.DeviceInfoExclusionList.AddExclusion("Aquarius:TerminalV2Title");
            // The base update runs after the exclusion is set, so it reads the exclusion list with
            // this version applied.
            await base.UpdateContent(cancellationToken);
        }
    }
}
