/*
 * Adjusts the common certificate screen from the activity's HasServiceDateActivity flag. When the
 * module software supports the service date activity, the service dates are hidden and a different
 * wait instruction is shown; otherwise the base text is used. The flag is read on every get, so it
 * reflects its value after the activity has initialized.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CreateCertificate
{
    #region ViewModel

    public abstract class SevenDirectCreateCertificateBaseActivityViewModel : AnaNewDevicesCreateCertificateBaseActivityViewModel
    {
        private readonly SevenDirectCreateCertificateBaseActivity _activity;

        public override bool ShowServiceDates
        {
            // The inverse of the flag: service dates show only for software below 1.0.2.
            get { return !_activity.HasServiceDateActivity; }
        }

        protected override string WaitForCreationInstructionText
        {
            get
            {
                // Newer software gets its own instruction before the report is created; older
                // software keeps the base wording.
                return _activity.HasServiceDateActivity
                    ? AnaSevenText.ClickNextToCreateTheReportNewFirmware
                    : base.WaitForCreationInstructionText;
            }
        }
        
        public SevenDirectCreateCertificateBaseActivityViewModel(SevenDirectCreateCertificateBaseActivity activity) 
            : base(activity)
        {
            _activity = activity;
        }
    }

    #endregion
}
