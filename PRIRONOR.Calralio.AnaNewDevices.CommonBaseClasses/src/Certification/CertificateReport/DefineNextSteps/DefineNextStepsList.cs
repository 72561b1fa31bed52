using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps
{
    /// <seealso cref="DefineNextStepsBaseList" />
    public class DefineNextStepsList : DefineNextStepsBaseList
    {
    }
}
