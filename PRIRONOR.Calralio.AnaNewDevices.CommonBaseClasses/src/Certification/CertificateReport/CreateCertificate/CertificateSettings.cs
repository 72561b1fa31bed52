/*
 * Certificate settings type that adds nothing to its base settings.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate
{
    public class CertificateSettings : CertificateBaseSettings
    {
    }
}
