using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of multi cell sensitivity test.
    /// </summary>
    internal class McSensitivityTestSpecification : SensitivitySpecification, IMcSensitivityTestSpecification
    {
        /// <summary>
        /// Stabilization time for each point in the test
        /// </summary>
        public int StabilizationTime { get; }

        /// <summary>
        /// Constructor for <see cref="McSensitivityTestSpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="tolerance"></param>
        /// <param name="weightClass"></param>
        /// <param name="stabilizationTime"></param>
        public McSensitivityTestSpecification(
            Device device,
            Weight referenceWeight,
            Weight tolerance,
            string weightClass,
            int stabilizationTime)
            : base(device, referenceWeight, tolerance, weightClass)
        {
            // Stabilization time is the only addition to the base sensitivity specification. The
            // base class also copies the reference weight into ConventionalWeight.
            StabilizationTime = stabilizationTime;
        }
    }
}
