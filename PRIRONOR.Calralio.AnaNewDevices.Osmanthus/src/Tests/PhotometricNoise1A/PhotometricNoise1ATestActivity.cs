/*
 * Adapts the photometric noise base activity to the 1A variant: it supplies the title text id, the
 * report test type and the reference filter type, and inherits all measurement and result
 * handling.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise1A
{
    #region Using Directives


    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.PdkDb.Data;

    using BaseClasses.Executor;
    using BaseClasses.Test.Drift;
    using BaseClasses.Test.PhotometricNoise;

    #endregion Using Directives


    public class PhotometricNoise1ATestActivity : BaseClasses.Test.PhotometricNoise.PhotometricNoiseTestBaseActivity
    {
        #region Public Properties

        /// <summary>
        /// Text id naming this activity, overriding the base value.
        /// </summary>
        public override string ActivityNameTextId => "Osmanthus:PhotometricNoise1ATitle";

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override BaseClasses.CustomerReportXmlGenerators.OsmanthusTest TestType =>
            BaseClasses.CustomerReportXmlGenerators.OsmanthusTest.PhotometricNoise1A;

        /// <summary>
        /// Reuses the photometric accuracy 1A filter type, so this noise test and
        /// PhotometricAccuracy1ATestActivity report the same reference material type.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy1A;

        #endregion Public Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotometricNoise1ATestActivity"/> class.
        /// </summary>
        public PhotometricNoise1ATestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
