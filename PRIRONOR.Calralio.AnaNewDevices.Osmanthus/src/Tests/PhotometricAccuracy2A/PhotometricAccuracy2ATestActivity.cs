/*
 * Configures the photometric accuracy base activity for the 2A variant with its own title text id,
 * report test type and reference filter type, and inherits everything else. The report test type
 * is written fully qualified because this file does not import its namespace.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy2A
{
    #region Using Directives


    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.PdkDb.Data;

    using BaseClasses.Executor;
    using BaseClasses.Test.PhotometricAccuracy;

    #endregion Using Directives


    public class PhotometricAccuracy2ATestActivity : PhotometricAccuracyTestBaseActivity
    {
        #region Public Properties

        /// <summary>
        /// Text id naming this activity, overriding the base value.
        /// </summary>
        public override string ActivityNameTextId => "Osmanthus:PhotometricAccuracy2ATitle";

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override BaseClasses.CustomerReportXmlGenerators.OsmanthusTest TestType =>
            BaseClasses.CustomerReportXmlGenerators.OsmanthusTest.PhotometricAccuracy2A;

        /// <summary>
        /// Reference filter type for the 2A variant, read by the base activity.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy2A;

        #endregion Public Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotometricAccuracy2ATestActivity"/> class.
        /// </summary>
        public PhotometricAccuracy2ATestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
