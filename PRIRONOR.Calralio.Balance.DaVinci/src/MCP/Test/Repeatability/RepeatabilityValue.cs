/*
 * Holds one indexed repeatability entry, keeping string and decimal readings in separate lists
 * that start empty.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    internal class RepeatabilityValue : IRepeatabilityValue
    {
        public int Index { get; set; }
        public List<string> StringValues { get; set; } = new List<string>();
        public List<decimal> DecimalValues { get; set; } = new List<decimal>();
    }
}
