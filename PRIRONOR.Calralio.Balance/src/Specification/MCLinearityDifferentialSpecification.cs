using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of multi cell linearity differential test.
    /// </summary>
    internal class McLinearityDifferentialSpecification : LinearitySpecification, IMcLinearityDifferentialSpecification
    {
        /// <summary>
        /// Stabilization time for each point in the test
        /// </summary>
        public int StabilizationTime { get; }

        /// <summary>
        /// Constructor for <see cref="McLinearityDifferentialSpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="tolerance"></param>
        /// <param name="maxCapacity"></param>
        /// <param name="absolute"></param>
        /// <param name="stabilizationTime"></param>
        public McLinearityDifferentialSpecification(
            Device device,
            Weight referenceWeight,
            Weight tolerance,
            Weight maxCapacity,
            bool absolute,
            int stabilizationTime)
            : base(device, referenceWeight, tolerance, maxCapacity, absolute)
        {
            // Stabilization time is the only addition to the base linearity specification. Its
            // unit is not fixed by this code.
            StabilizationTime = stabilizationTime;
        }
    }
}
