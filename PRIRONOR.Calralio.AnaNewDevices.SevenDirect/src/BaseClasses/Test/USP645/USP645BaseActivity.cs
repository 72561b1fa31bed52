/*
 * Configures the executor base for the Usp645 test. It supplies the title and record text IDs, the
 * test type and a first tool: the conductivity calibration kit text with the resistance service
 * tool type. Before activation it sets the method name and the test data class format. It leaves
 * the method comment empty, unlike the PhMvInput and temperature activities, and then runs the
 * base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.USP645
{
    public abstract class USP645BaseActivity : ExecutorBaseActivity
    {
        #region Properties

        public override string ActivityNameTextId => "Activities:USP645Title";
        
        public override string ActivityNameTextIdForRecords => "Activities:USP645Test";

        protected override SevenDirectTest TestType => SevenDirectTest.Usp645;

        public override string ToolText1 => AnaSevenText.ConductivityCalibrationKit;

        /// <summary>
        /// Resistance, unlike the temperature tool type used by the PhTempNtc30kOhm and
        /// TemperaturePt1000 activities.
        /// </summary>
        public override EServiceTool ServiceToolType1 => EServiceTool.eServiceTool_Resistance;

        #endregion

        #region Constructors

        public USP645BaseActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion

        #region Workflow Methods

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Must be assigned before the base call below, because the base activation runs after
            // it.
            MethodName = "SpHSDUSPTest";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion
    }
}
