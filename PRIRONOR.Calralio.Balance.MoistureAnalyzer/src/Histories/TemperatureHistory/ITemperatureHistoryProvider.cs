using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    /// Temperature history source: the temperature adjustments and tests the dryer unit has stored.
    /// </summary>
    public interface ITemperatureHistoryProvider : IHistoryProvider
    {
    }
}
