/*
 * Empty implementation of ICertificatePreparationList with only a parameterless constructor and no
 * members of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Dual
{
    public class CertificatePreparationList :  ICertificatePreparationList
    {
        public CertificatePreparationList() 
        {
        }
    }
}
