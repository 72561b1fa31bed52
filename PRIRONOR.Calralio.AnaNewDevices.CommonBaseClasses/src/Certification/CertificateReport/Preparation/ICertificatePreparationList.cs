namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    /// <summary>
    /// The preparation checklist of a certification.
    /// </summary>
    public interface ICertificatePreparationList : IPreparationList
    {
    }
}
