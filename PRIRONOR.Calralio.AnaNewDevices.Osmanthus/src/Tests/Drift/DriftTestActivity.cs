namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Drift
{
    #region Using Directives


    using CommonBaseClasses.DeviceCommunication;

    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.Drift;

    #endregion Using Directives


    /// <summary>
    /// Drift step; measuring comes from the drift base and this class only sets the report test
    /// type.
    /// </summary>
    public class DriftTestActivity : DriftTestBaseActivity
    {
        #region Protected Properties

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricDrift;

        #endregion Protected Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriftTestActivity"/> class.
        /// </summary>
        public DriftTestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
