namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.DriftAdditionalAsLeft
{
    using CommonBaseClasses.DeviceCommunication;

    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.Drift;

    /// <summary>
    /// The same drift procedure as DriftTestActivity, reported under a separate test type so both
    /// results can appear in one report.
    /// </summary>
    public class DriftAdditionalAsLeftTestActivity : DriftTestBaseActivity
    {
        #region Protected Properties

        /// <summary>
        ///     Gets the type of the test.
        /// </summary>
        /// <value>The type of the test.</value>
        protected override OsmanthusTest TestType => OsmanthusTest.PhotometricDriftAdditionalAsLeft;

        #endregion Protected Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriftAdditionalAsLeftTestActivity"/> class.
        /// </summary>
        public DriftAdditionalAsLeftTestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion
    }
}
