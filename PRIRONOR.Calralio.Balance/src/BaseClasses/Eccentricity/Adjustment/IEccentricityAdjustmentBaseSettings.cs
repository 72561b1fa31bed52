using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    /// <summary>
    /// Eccentricity settings plus a centre reference weight used by the adjustment.
    /// </summary>
    public interface IEccentricityAdjustmentBaseSettings : IEccentricityBaseSettings
    {
        /// <summary>
        ///  The weight used as reference weight for the eccentricity adjustment.
        /// </summary>
        Weight ReferenceCenterWeight { get;  set; }
    }
}
