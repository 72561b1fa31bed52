namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <summary>
    /// The statistic interface.
    /// </summary>
    public interface IStatistic
    {
        /// <summary>
        /// The average value.
        /// </summary>
        string Average { get; set; }

        /// <summary>
        /// The standard deviation.
        /// </summary>
        string StandardDeviation { get; set; }

        /// <summary>
        /// The min value.
        /// </summary>
        string MinValue { get; set; }

        /// <summary>
        /// The max value.
        /// </summary>
        string MaxValue { get; set; }

        /// <summary>
        /// The std is out of range.
        /// </summary>
        bool IsStdOutOfRange { get; set; }
    }
}
