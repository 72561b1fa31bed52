/*
 * Executor activity for SevenDirectTest.ExecutorTest that works with the test data format. All
 * other behaviour comes from ExecutorBaseActivity. The two text ids name the activity and its
 * records.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.ExecutorTester
{
    public class ExecutorTesterActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId => "Activities:ExecutorTester";
        public override string ActivityNameTextIdForRecords => "Activities:ExecutorTesterTest";

        protected override SevenDirectTest TestType => SevenDirectTest.ExecutorTest;

        /// <summary>
        /// The base constructor takes the services in a different order than this one: core,
        /// deviceCommunication, recordService.
        /// </summary>
        public ExecutorTesterActivity(ICore core,
            IRecordService recordService,
            IDeviceCommunication deviceCommunication) : base(core, deviceCommunication, recordService)
        {
            MethodComment = "ExecutorTesterActivity";
        }
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Set before the base activation runs, so the format is already in place during that
            // call.
            ActualDataClassFormat = DataClassFormat.TestFormat;
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
