using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment.Automechanics
{
    /// <summary>
    /// The mechanics test run again after the adjustments; it reports under its own title.
    /// </summary>
    public class AutoMechanicsTestAfterAdjustmentActivity : AutoMechanicsTestActivity
    {
        public AutoMechanicsTestAfterAdjustmentActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(recordService, core, drabeBexCommunication)
        {
        }

        public override string Name => DrabeBexText.MechanicsTestsAfterAdjustmentTitle;
    }
}
