/*
 * Dashboard activity of the maintenance run. After the base initialization it decides whether the
 * connected unit supports the next service date step. It looks up the module whose serial number
 * matches the device's, parses that module's software version and sets HasServiceDateActivity when
 * the version is at least 1.0.2. The property raises PropertyChanged only on a real change, and
 * the owning executable relies on that event to queue the service date chapter.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using ServiceInterface;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.SevenDirectMaintenanceReport
{
    public class SevenDirectMaintenanceActivity : AnaNewDevicesMaintenanceReportBaseActivity
    {
        #region private fields
        private readonly CommonBaseClasses.DeviceCommunication.IDeviceCommunication _deviceCommunication;
        /// <summary>
        /// False until OnInitializeAsync has compared the versions.
        /// </summary>
        private bool _hasServiceDateActivity;
        #endregion
        #region protected property overrides
        protected override string UserRightsNode
        {
            get
            {
                return "DRM/ApplicationSettings/Application/View1/ServiceDocument103";
            }
        }
        protected override string SerialNumberPropertyAddress { get { return SevenDirectConstants.SerialNumberPropertyAddress; } }
        #endregion
        #region public property implementations
        public bool HasServiceDateActivity
        {
            get { return _hasServiceDateActivity; }
            private set
            {
                // Setting the same value raises nothing, so a result of false never notifies
                // listeners.
                if (value == _hasServiceDateActivity) return;
                _hasServiceDateActivity = value;
                RaisePropertyChanged("HasServiceDateActivity");
            }
        }
        #endregion
        #region constructor
        public SevenDirectMaintenanceActivity(SevenDirectMaintenanceExecutable workflow, ICore core, IDsmService dsmService,
            IArmService armService, CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication)
            : base(workflow, core, dsmService, armService, deviceCommunication)
        {
            _deviceCommunication = deviceCommunication;
        }
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Base initialization runs first; the serial number and instrument info are read only
            // after it completes.
            await base.OnInitializeAsync(cancellationToken);
            // next service date functionality is only available on units with a certain HG SW version
            var serialNumber = await GetDeviceSerialNumberAsync(CancellationTokenSource.Token);
            var instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(CancellationTokenSource.Token);
            // First throws if no module carries the device's serial number.
            var hgVersion = instrumentInfo.ModuleInfos.First(x => x.SerialNumber == serialNumber).SoftwareVersion;
            var requiredHgVersion = new Version("1.0.2");
            // Version compares numerically field by field: "1.0.10" is above "1.0.2", and "1.0" is
            // below it because its missing build field counts as lower. A one-part string such as
            // "1" throws.
            var actualHgVersion = new Version(hgVersion);
            HasServiceDateActivity = actualHgVersion.CompareTo(requiredHgVersion) >= 0;
        }

        #endregion
    }
}
