/*
 * Runs the lid sensor test through the executor base activity. Activation sets the executor
 * settings before the base activation runs. Results are read from the first resource of the
 * database file at the given path and added as one translated lid sensor entry under a results
 * title.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.LidSensor
{
    #region Using Directives

    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.PdkDb;
    using CommonBaseClasses.PdkDb.Data;
    using CommonBaseClasses.PdkDb.Data.Osmanthus;

    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Executor;
    using PRIRONOR.Calralio.Localization;
    using PRIRONOR.Calralio.Record;

    #endregion Using Directives


    public class LidSensorTestActivity : ExecutorBaseActivity
    {
        #region Public Properties

        public override string ActivityNameTextId => "Osmanthus:LidSensorTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.LidSensor;

        #endregion Public Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LidSensorTestActivity"/> class.
        /// </summary>
        public LidSensorTestActivity(ICore core, IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        #endregion

        #region Methods

        /// <summary>
        /// The four settings are assigned before awaiting the base activation, so anything it does
        /// with them uses this test's values; the cancellation token is passed through unchanged.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnActivateAsync(
            System.Threading.CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPOTLid";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The file's resources must be an object array whose first item is a
            // ServiceOperationTest_LidRecord; an empty array or another item type makes the index
            // or the cast throw.
            ServiceOperationTest_LidRecord record = (ServiceOperationTest_LidRecord)((object[])PdkDbUtility
                .LoadPdkDb(fullPath)
                .resources)[0];
            formattedResult.AppendTitle(new Title {Key = "Activities:Results"});
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Osmanthus:LidSensorTest",
                Value = EnumToTranslatableKey.GetKey(record.Lid_sensor_test)
            });
        }

        #endregion Methods
    }
}
