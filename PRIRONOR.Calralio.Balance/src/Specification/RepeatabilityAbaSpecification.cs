using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of repeatability aba test.
    /// </summary>
    internal class RepeatabilityAbaSpecification : RepeatabilitySpecification, IRepeatabilityAbaSpecification
    {
        /// <summary>
        /// Tolerance specific to the ABA sequence. It is held separately from the base
        /// ToleranceWeight.
        /// </summary>
        public Weight ToleranceWeightAba { get; }

        /// <summary>
        /// Stabilization time for each point in the test
        /// </summary>
        public int StabilizationTime { get; }

        /// <summary>
        /// Constructor for <see cref="RepeatabilityAbaSpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="points"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        /// <param name="toleranceWeightAba"></param>
        /// <param name="stabilizationTime"></param>
        public RepeatabilityAbaSpecification(Device device, int points, Weight referenceWeight, Weight toleranceWeight, Weight toleranceWeightAba,
            int stabilizationTime)
            : base(device, points, referenceWeight, toleranceWeight, 0.1M)
        {
            // The base receives a fixed 0.1 as RepTolWtValuePlusFineRange, so that value never
            // comes from the device for ABA tests.
            ToleranceWeightAba = toleranceWeightAba;
            StabilizationTime = stabilizationTime;
        }

        /// <summary>
        /// Explicit-range overload that takes the ranges directly instead of reading them from a
        /// device. It passes the same fixed 0.1 fine-range tolerance to the base.
        /// </summary>
        public RepeatabilityAbaSpecification(Weight d1, Weight d2, Weight capacity1, Weight capacity2, Unit unit, int points,
            Weight referenceWeight, Weight toleranceWeight, Weight toleranceWeightAba, int stabilizationTime)
            : base(d1, d2, capacity1, capacity2, unit, points, referenceWeight, toleranceWeight, 0.1M)
        {
            ToleranceWeightAba = toleranceWeightAba;
            StabilizationTime = stabilizationTime;
        }
    }
}
