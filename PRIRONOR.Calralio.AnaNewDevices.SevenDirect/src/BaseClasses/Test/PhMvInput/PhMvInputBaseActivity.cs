/*
 * Configures the executor base for the PhMvInput test. It supplies the title and record text IDs
 * and the PhMvInput test type. Before activation it sets the method name, the test data class
 * format and the method comment, then runs the base activation. Unlike the PhTempNtc30kOhm,
 * TemperaturePt1000 and USP645 activities, it overrides no tool text or service tool type, so
 * whatever the base provides is used.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhMvInput
{
    public abstract class PhMvInputBaseActivity : ExecutorBaseActivity
    {
        #region Properties

        public override string ActivityNameTextId => "Activities:PhMvInputTitle";

        /// <summary>
        /// Records use a different text ID than the title, so record entries and the displayed name
        /// can differ.
        /// </summary>
        public override string ActivityNameTextIdForRecords => "Activities:PhMvInputTest";

        protected override SevenDirectTest TestType => SevenDirectTest.PhMvInput;

        #endregion

        #region Constructors

        public PhMvInputBaseActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // These values are assigned before the base call so the base activation already sees
            // them.
            MethodName = "SpHSDCalmV";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "Hallo";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion
    }
}
