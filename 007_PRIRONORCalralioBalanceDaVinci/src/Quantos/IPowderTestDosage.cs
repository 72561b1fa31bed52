using PRIRONOR.Calralio.Balance.Weighing;
using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    [ExcludeFromCodeCoverage]
    public interface IPowderTestDosage
    {
        string DosageIndexString { get; }

        Weight DosedValue { get; }

        Weight Deviation { get; }

        /// <summary>
        /// These flags drive tolerance highlighting separately from the values, so a dosage can
        /// fail on time while its weight passes.
        /// </summary>
        bool IsDosedValueNotInTolerance { get; }

        bool IsDosageTimeNotInTolerance { get; }

        string DosedValueString { get; }

        string DeviationString { get; }

        string DosageDurationString { get; }

        string DosageTimestamp { get; }
    }
}
