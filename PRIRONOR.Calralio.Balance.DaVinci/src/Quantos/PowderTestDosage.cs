using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <inheritdoc />
    internal class PowderTestDosage : IPowderTestDosage
    {
        /// <inheritdoc />
        public string DosageIndexString { get; set; }
        /// <inheritdoc />
        public Weight DosedValue { get; set; }
        /// <inheritdoc />
        public Weight Deviation { get; set; }
        /// <inheritdoc />
        public bool IsDosedValueNotInTolerance { get; set; }
        /// <inheritdoc />
        public bool IsDosageTimeNotInTolerance { get; set; }
        /// <inheritdoc />
        public string DosedValueString { get; set; }
        /// <inheritdoc />
        public string DeviationString { get; set; }
        /// <inheritdoc />
        public string DosageDurationString { get; set; }
        /// <inheritdoc />
        public string DosageTimestamp { get; set; }
    }
}
