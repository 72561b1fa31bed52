namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <inheritdoc />
    internal class Statistic : IStatistic
    {
        /// <inheritdoc />
        public string Average { get; set; }
        /// <inheritdoc />
        public string StandardDeviation { get; set; }
        /// <inheritdoc />
        public string MinValue { get; set; }
        /// <inheritdoc />
        public string MaxValue { get; set; }
        /// <inheritdoc />
        public bool IsStdOutOfRange { get; set; }
    }
}
