/*
 * Extends the base adjustment info with the adjustment state of the inclination sensor.
 */
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    public class AdjustmentInfo : Sics.Balance.AdjustmentInfo
    {
        public AdjustmentState InclinationSensor
        {
            get;
            set;
        }
    }
}
