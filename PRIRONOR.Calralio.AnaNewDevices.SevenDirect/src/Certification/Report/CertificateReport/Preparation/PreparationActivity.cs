namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.Preparation
{
    #region using

    using CommonBaseClasses.Certification.CertificateReport.Preparation;
    using Record;

    #endregion

    /// <summary>
    /// An activity to get ready to start producing a 7Direct certificate.    
    /// </summary>
    public class PreparationActivity : AnaNewDevicesPreparationBaseActivity
    {
        #region public constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreparationActivity(ICertificatePreparationList preparationList, IPreparationFileList preparationFileList, IRecordService recordService)
            : base(preparationList, preparationFileList, recordService)
        {
        }
        #endregion
    }
}
