using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.DryerUnit.TemperatureTest
{
    /// <summary>
    /// The temperature test of this model line; it exists so that its view model is this line's.
    /// </summary>
    public class TemperatureTestActivity : PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest.TemperatureTestActivity
    {
        public TemperatureTestActivity(IBalance balance, IRecordService recordService)
            : base(balance, recordService)
        {
        }
    }
}
