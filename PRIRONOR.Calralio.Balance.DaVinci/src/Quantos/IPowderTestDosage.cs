/*
 * Read-only data of one powder test dosage: dosed value and deviation as Weight and as text,
 * duration and timestamp text, and flags for value or time out of tolerance.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public interface IPowderTestDosage
    {
        string DosageIndexString { get; }

        Weight DosedValue { get; }

        Weight Deviation { get; }

        bool IsDosedValueNotInTolerance { get; }

        bool IsDosageTimeNotInTolerance { get; }

        string DosedValueString { get; }

        string DeviationString { get; }

        string DosageDurationString { get; }

        string DosageTimestamp { get; }
    }
}
