/*
 * Configures the executor base for the TemperaturePt1000 test. It uses the same first tool as the
 * PhTempNtc30kOhm activity: the meter calibration kit with the temperature service tool type. It
 * differs in its text IDs, test type and method name. Before activation it sets the method name,
 * the test data class format and the method comment. It then runs the base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.TemperaturePt1000
{
    public abstract class TemperaturePt1000BaseActivity : ExecutorBaseActivity
    {
        #region Properties

        public override string ActivityNameTextId => "Activities:TemperaturePt1000Title";

        public override string ActivityNameTextIdForRecords => "Activities:TemperaturePt1000Test";

        protected override SevenDirectTest TestType => SevenDirectTest.TemperaturePt1000;

        /// <summary>
        /// Paired with ServiceToolType1 below: the meter calibration kit entry is of temperature
        /// service tool type.
        /// </summary>
        public override string ToolText1 => AnaSevenText.MeterCalibrationKit;

        public override EServiceTool ServiceToolType1 => EServiceTool.eServiceTool_Temperature;

        #endregion

        #region Constructors

        public TemperaturePt1000BaseActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion

        #region Workflow Methods

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Must be assigned before the base call below, because the base activation runs after
            // it.
            MethodName = "SpHSDCalPt";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "Hallo";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion
    }
}
