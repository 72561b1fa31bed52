/*
 * Configures the executor base for the PhTempNtc30kOhm test. It supplies the title and record text
 * IDs, the test type and a first tool: the meter calibration kit text with the temperature service
 * tool type. Before activation it sets the method name, the test data class format and the method
 * comment. It then runs the base activation, which therefore sees these values.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhTempNtc30kOhm
{
    public abstract class PhTempNtc30kOhmBaseActivity : ExecutorBaseActivity
    {
        #region Properties

        public override string ActivityNameTextId => "Activities:PhTempNtc30kΩTitle";

        public override string ActivityNameTextIdForRecords => "Activities:PhTempNtc30kΩTest";

        protected override SevenDirectTest TestType => SevenDirectTest.PhTempNtc30kOhm;

        /// <summary>
        /// Paired with ServiceToolType1 below: the tool shown as the meter calibration kit is of
        /// temperature service tool type.
        /// </summary>
        public override string ToolText1 => AnaSevenText.MeterCalibrationKit;

        public override EServiceTool ServiceToolType1 => EServiceTool.eServiceTool_Temperature;

        #endregion

        #region Constructors

        public PhTempNtc30kOhmBaseActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion

        #region Workflow Methods

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Must be assigned before the base call below, because the base activation runs after
            // it.
            MethodName = "SpHSDCalNTC";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "Hallo";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion
    }
}
