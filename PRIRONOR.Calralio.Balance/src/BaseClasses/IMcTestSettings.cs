using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Weighing;
using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses
{
    /// <summary>
    /// Settings shared by tests that pause between weighings.
    /// </summary>
    public interface IMcTestSettings
    {
        /// <summary>
        /// Pause in seconds between the weighings
        /// </summary>
        int StabilizationTime { get; }

        /// <summary>
        /// Converts a UI input string to an int stabiilization time
        /// </summary>
        /// <param name="input">The input string.</param>
        int ConvertStabilizationTimeToInt(string input);
    }
}
