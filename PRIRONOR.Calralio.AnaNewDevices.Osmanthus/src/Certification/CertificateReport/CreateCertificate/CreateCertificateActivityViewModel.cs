/*
 * Links the create-certificate activity to the shared certificate view model, passing the activity
 * on to the base and adding nothing of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.CreateCertificate
{
    public class CreateCertificateActivityViewModel : AnaNewDevicesCreateCertificateBaseActivityViewModel
    {
        public CreateCertificateActivityViewModel(CreateCertificateActivity activity) : base(activity)
        {
        }
    }
}
