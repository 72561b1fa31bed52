/*
 * Holds the state of each adjustment and drift-compensation category. Prescaler, UserLinearization
 * and both drift compensations can only be set inside this assembly, while the other four states
 * are publicly settable.
 */
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class AdjustmentInfo : IAdjustmentInfo
    {
        public AdjustmentState Prescaler { get; internal set; }

        public AdjustmentState ProductionLinearization { get; set; }

        public AdjustmentState StandardCalibration { get; set; }

        public AdjustmentState ProductionCalibration { get; set; }

        public AdjustmentState UserLinearization { get; internal set; }

        public AdjustmentState UserCalibration { get; set; }

        public AdjustmentState LoadDriftCompensation { get; internal set; }

        public AdjustmentState PowerUpDriftCompensation { get; internal set; }
    }
}
