namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy
{
    #region Using Directives


    using CommonBaseClasses.PdkDb.Data;

    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Executor;
    using BaseClasses.Test.PhotometricAccuracy;
    using CommonBaseClasses.DeviceCommunication;

    #endregion Using Directives


    /// <summary>
    /// Accuracy step run with the PERKIN_ELMER_5_00A_NG_FILTER reference. It sets no
    /// ActivityNameTextId, so the title comes from the base class.
    /// </summary>
    public class PhotometricAccuracyTestActivity : PhotometricAccuracyTestBaseActivity
    {
        #region Protected Properties

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricAccuracy;
        /// <summary>
        /// Only this value separates this step's reference from the 2A and 1A variants; the report
        /// test type is set just above.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy;

        #endregion Protected Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotometricAccuracyTestActivity"/> class.
        /// </summary>
        public PhotometricAccuracyTestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
