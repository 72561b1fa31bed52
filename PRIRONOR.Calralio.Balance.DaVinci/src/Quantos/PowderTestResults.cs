namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <inheritdoc />
    internal class PowderTestResults : IPowderTestResults
    {
        /// <inheritdoc />
        public bool HasError { get; set; }

        /// <inheritdoc />
        public string ParameterText { get; set; } = "";

        /// <inheritdoc />
        public string ValueString { get; set; } = "";

        /// <inheritdoc />
        public string ToleranceLimitString { get; set; } = "";

        /// <inheritdoc />
        public string PassedNotPassedString { get; set; } = "";
    }
}
