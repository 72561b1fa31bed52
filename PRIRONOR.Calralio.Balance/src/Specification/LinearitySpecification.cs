using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Specification of a SC absolute/differential test
    /// </summary>
    public class LinearitySpecification : TestSpecification, ILinearitySpecification
    {
        /// <summary>
        /// Definition of the reference weight to use for linearity differential testing.
        /// </summary>
        public Weight ReferenceWeight { get; }

        /// <summary>
        /// Tolerance for linearity differential testing.
        /// </summary>
        public Weight Tolerance { get; }

        /// <summary>
        /// <see cref="Weight"/> representing max capacity
        /// </summary>
        public Weight MaxCapacity { get; }

         /// <summary>
        /// Determines if specification is for linearity absolute testing
        /// </summary>
        public bool Absolute { get; }

        /// <summary>
        /// Constructor for <see cref="LinearitySpecification"/>.
        /// </summary>
        public LinearitySpecification(
            Device device,
            Weight referenceWeight,
            Weight tolerance,
            Weight maxCapacity,
            bool absolute)
            : base(device)
        {
            // All values are stored exactly as given, with no validation. A null tolerance or
            // capacity is only detected later, when it is used.
            ReferenceWeight = referenceWeight;
            Tolerance = tolerance;
            MaxCapacity = maxCapacity;
            // One class serves both linearity kinds. This flag, not the type, tells absolute from
            // differential.
            Absolute = absolute;
        }
    }
}
