namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.CreateCertificate
{
    #region using

    using BaseClasses.CreateCertificate;

    #endregion

    /// <summary>
    /// A view model for the create certificate activity on seven directive.
    /// </summary>
    public class CreateCertificateActivityViewModel : SevenDirectCreateCertificateBaseActivityViewModel
    {
        #region public constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">The create certificate activity.</param>
        public CreateCertificateActivityViewModel(CreateCertificateActivity activity) :
            base(activity)
        {
        }
        #endregion
    }
}
