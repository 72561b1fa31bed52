/*
 * A history entry holding two temperature measurements. Each has a target, a heating time, a
 * sensor reading and a kit temperature, all stored as settable doubles.
 */
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    public interface ITemperatureHistoryItem : IHistoryItem
    {
        double Target1 { get; set; }
        double HeatingTime1 { get; set; }
        double Sensor1 { get; set; }
        double KitTemp1 { get; set; }
        double Target2 { get; set; }
        double HeatingTime2 { get; set; }
        double Sensor2 { get; set; }
        double KitTemp2 { get; set; }
    }
}
