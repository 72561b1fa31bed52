using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of eccentricity test.
    /// </summary>
    public class EccentricitySpecification : TestSpecification, IEccentricitySpecification
    {
        /// <summary>
        /// Single-cell eccentricity uses 6 positions. Subclasses may replace this through the
        /// protected Points setter.
        /// </summary>
        private const int NumberOfWeightsToMeasure = 6;

        /// <summary>
        /// Return the number of points that require measuring
        /// </summary>
        public int Points { get; protected set; }

        /// <summary>
        /// Reference weight which is measured at each position
        /// </summary>
        public Weight ReferenceWeight { get; }

        /// <summary>
        /// Maximum level of non-conformity for this capacity range in vertical axes of the combined error plot
        /// </summary>
        public Weight ToleranceWeight { get; }

        /// <summary>
        /// Constructor for <see cref="EccentricitySpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        public EccentricitySpecification(Device device, Weight referenceWeight, Weight toleranceWeight)
            : base(device)
        {
            // Points is set here, but a subclass constructor can still overwrite it after this
            // runs.
            Points = NumberOfWeightsToMeasure;
            ReferenceWeight = referenceWeight;
            ToleranceWeight = toleranceWeight;
        }

        /// <summary>
        /// Constructor for <see cref="EccentricitySpecification"/>
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <param name="capacity1"></param>
        /// <param name="capacity2"></param>
        /// <param name="unit"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        public EccentricitySpecification(
            Weight d1,
            Weight d2,
            Weight capacity1,
            Weight capacity2,
            Unit unit,
            Weight referenceWeight,
            Weight toleranceWeight)
            : base(d1, d2, capacity1, capacity2, unit)
        {
            // Both constructors set the same default count, so the count is independent of where
            // the ranges came from.
            Points = NumberOfWeightsToMeasure;
            ReferenceWeight = referenceWeight;
            ToleranceWeight = toleranceWeight;
        }
    }
}
