using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.ClearCounter
{
    /// <summary>
    /// Clearing the counters of this model line; it exists so that its view model is this line's.
    /// </summary>
    public class ClearCounterActivity : PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter.ClearCounterActivity
    {
        public ClearCounterActivity(IBalanceStatistics balanceStatistics, IRecordService recordService, IBalance balance)
            : base(balanceStatistics, recordService, balance)
        {
        }
    }
}
