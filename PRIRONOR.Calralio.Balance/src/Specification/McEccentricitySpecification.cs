using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of multi cell eccentricity test.
    /// </summary>
    public class McEccentricitySpecification : EccentricitySpecification, IMcEccentricitySpecification
    {
        /// <summary>
        /// This constant hides the base constant of the same name. The base constructor first sets
        /// Points to 6, and this class then overwrites it with 9.
        /// </summary>
        private const int NumberOfWeightsToMeasure = 9;

        /// <summary>
        /// Stabilization time for each point in the test
        /// </summary>
        public int StabilizationTime { get; }

        /// <summary>
        /// Constructor for <see cref="McEccentricitySpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        /// <param name="stabilizationTime"></param>
        public McEccentricitySpecification(Device device, Weight referenceWeight, Weight toleranceWeight, int stabilizationTime)
            : base(device, referenceWeight, toleranceWeight)
        {
            // This must run after the base constructor, otherwise Points would keep the
            // single-cell count of 6.
            Points = NumberOfWeightsToMeasure;
            StabilizationTime = stabilizationTime;
        }

        /// <summary>
        /// Constructor for <see cref="McEccentricitySpecification"/>.
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <param name="capacity1"></param>
        /// <param name="capacity2"></param>
        /// <param name="unit"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        /// <param name="stabilizationTime"></param>
        public McEccentricitySpecification(Weight d1, Weight d2, Weight capacity1, Weight capacity2, Unit unit,
             Weight referenceWeight, Weight toleranceWeight, int stabilizationTime)
            : base(d1, d2, capacity1, capacity2, unit, referenceWeight, toleranceWeight)
        {
            // This overrides the base count of 6 in the same way for the explicit-range
            // constructor.
            Points = NumberOfWeightsToMeasure;
            StabilizationTime = stabilizationTime;
        }
    }
}
