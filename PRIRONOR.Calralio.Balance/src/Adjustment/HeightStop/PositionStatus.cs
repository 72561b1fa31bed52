using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Adjustment.HeightStop
{
    /// <summary>
    /// The position status
    /// </summary>
    public enum PositionStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [Display(Name = "UnknownPosition", ResourceType = typeof(Text))]
        Unknown,

        /// <summary>
        /// Lifting arm position is in tolerance
        /// </summary>
        [Display(Name = "WithinTolerance", ResourceType = typeof(Text))]
        WithinTolerance,

        /// <summary>
        /// Lifting arm position is out of tolerance
        /// </summary>
        [Display(Name = "OutsideTolerance", ResourceType = typeof(Text))]
        OutsideTolerance
    }
}
