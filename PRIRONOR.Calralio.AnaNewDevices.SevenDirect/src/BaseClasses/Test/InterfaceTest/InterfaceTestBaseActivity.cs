/*
 * Configures the interface functional test on top of the executor base: fixed title and record
 * text IDs and the Interface test type, plus activation settings (method name, no tool files,
 * interface data format, empty method comment) assigned before the base activation is awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InterfaceTest
{
    /// <summary>
    /// Base for the interface functional test; the records use the same text ID as the title.
    /// </summary>
    public abstract class InterfaceTestBaseActivity : ExecutorBaseActivity
    {
        #region Properties

        public override string ActivityNameTextId => "Activities:FunctionalTestInterface";

        /// <summary>
        /// Records reuse the title text ID, so changing the title ID changes the record text as
        /// well.
        /// </summary>
        public override string ActivityNameTextIdForRecords => ActivityNameTextId;

        protected override SevenDirectTest TestType => SevenDirectTest.Interface;

        #endregion

        #region Constructors
        
        public InterfaceTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }
        
        #endregion

        #region Workflow Methods

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            MethodName = "SpHSDIntTest";
            // No tool files are needed for the interface test.
            AmountOfToolFiles = 0;
            ActualDataClassFormat = DataClassFormat.InterfaceTestFormat;
            MethodComment = "";

            // Awaited after the assignments above, so the base activation sees this test's values
            // rather than earlier ones.
            await base.OnActivateAsync(cancellationToken);
        }
        
        #endregion
    }
}
