/*
 * Reads the device serial number for a certificate report through the device communication object,
 * leaving the property address to each subclass. It overrides the base activity's serial-number
 * hook with a single GetProperty request at SerialNumberPropertyAddress and casts the returned
 * object to string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport
{
    public abstract class AnaNewDevicesCertificateReportBaseActivity : CertificateReportBaseActivity
    {
        private readonly IDeviceCommunication _deviceCommunication;

        public AnaNewDevicesCertificateReportBaseActivity(ReportBaseExecutable workflow, ICore core, IDsmService dsmService,
            IArmService armService,
            IDeviceCommunication deviceCommunication)
            : base(workflow, core, dsmService, armService)
        {
            // A null communication object fails here at construction instead of later, when the
            // serial number is first read.
            _deviceCommunication = deviceCommunication ?? throw new ArgumentNullException(nameof(deviceCommunication));
        }

        /// <summary>
        /// Passed unchanged to GetProperty; each concrete subclass supplies the address for its own
        /// device.
        /// </summary>
        protected abstract string SerialNumberPropertyAddress { get; }

        protected override async Task<string> GetDeviceSerialNumberAsync(CancellationToken cancellationToken)
        {
            // The direct cast throws InvalidCastException if the returned object is not a string;
            // a null result passes through as null.
            return (string)await _deviceCommunication.GetProperty(cancellationToken, SerialNumberPropertyAddress);
        }
    }
}
