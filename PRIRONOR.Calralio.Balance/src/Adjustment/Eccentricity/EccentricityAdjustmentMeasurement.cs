using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Eccentricity
{
    /// <summary>
    /// A eccentricity adjustment measurement
    /// </summary>
    public class EccentricityAdjustmentMeasurement : Calralio.Balance.BaseClasses.Eccentricity.Adjustment.EccentricityAdjustmentBaseMeasurement
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="position"></param>
        public EccentricityAdjustmentMeasurement(int position) : base(position)
        {
        }

    }
}
