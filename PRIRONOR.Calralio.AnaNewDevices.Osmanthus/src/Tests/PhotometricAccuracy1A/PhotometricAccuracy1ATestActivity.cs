/*
 * Configures the photometric accuracy base activity for the 1A variant by supplying its title text
 * id, report test type and reference filter type; measurement and result handling come from the
 * base class.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy1A
{
    #region Using Directives


    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.PdkDb;
    using CommonBaseClasses.PdkDb.Data;
    using CommonBaseClasses.PdkDb.Data.Osmanthus;

    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Executor;
    using BaseClasses.Test.Drift;
    using BaseClasses.Test.PhotometricAccuracy;

    #endregion Using Directives


    public class PhotometricAccuracy1ATestActivity : PhotometricAccuracyTestBaseActivity
    {
        #region Public Properties

        /// <summary>
        /// Text id used as this activity's name, overriding the base value.
        /// </summary>
        public override string ActivityNameTextId => "Osmanthus:PhotometricAccuracy1ATitle";

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricAccuracy1A;

        /// <summary>
        /// Selects the reference filter type the base activity works with; the PhotometricNoise1A
        /// activity returns this same value.
        /// </summary>
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy1A;

        #endregion Public Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotometricAccuracy1ATestActivity"/> class.
        /// </summary>
        public PhotometricAccuracy1ATestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
