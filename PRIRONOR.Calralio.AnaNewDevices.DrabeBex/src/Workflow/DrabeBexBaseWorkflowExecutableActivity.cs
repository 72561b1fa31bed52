using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow
{
    /// <summary>
    /// The dashboard of a sample changer report workflow: it checks that the instrument is known
    /// to DSM and that the technician may create the report (the rights node of the derived
    /// activity).
    /// </summary>
    public abstract class DrabeBexBaseWorkflowExecutableActivity : CertificateReportBaseActivity
    {
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        protected DrabeBexBaseWorkflowExecutableActivity(DrabeBexBaseWorkflowExecutable executable, ICore core,
            IDrabeBexCommunication drabeBexCommunication, IDsmService dsmService, IArmService armService)
            : base(executable, core, dsmService, armService)
        {
            _drabeBexCommunication = drabeBexCommunication;
            executable.DashBoardActivity = this;
        }

        protected override async Task<string> GetDeviceSerialNumberAsync(CancellationToken cancellationToken)
        {
            return (await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken)).serialNumber;
        }
    }
}
