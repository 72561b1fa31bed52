namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.Preparation
{
    #region using

    using CommonBaseClasses.Certification.CertificateReport.Preparation;

    #endregion

    /// <summary>
    /// A view model for the preparation activity.
    /// </summary>
    public class PreparationActivityViewModel : AnaNewDevicesPreparationBaseActivityViewModel
    {
        #region public constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">The preparation activity.</param>
        /// <param name="mediaManager">The media manager.</param>
        public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
        #endregion
    }
}
