using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <summary>
    /// The repeatability value interface.
    /// </summary>
    public interface IRepeatabilityValue
    {
        /// <summary>
        /// The index.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// The string values.
        /// </summary>
        List<string> StringValues { get; set; }

        /// <summary>
        /// The decimal values.
        /// </summary>
        List<decimal> DecimalValues { get; set; }
    }
}
