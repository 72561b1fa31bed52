using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Container for specification of sensitivity test.
    /// </summary>
    public class SensitivitySpecification : TestSpecification, ISensitivitySpecification
    {
        /// <summary>
        /// Reference weight used for sensitivity test
        /// </summary>
        public Weight ReferenceWeight { get; }

        /// <summary>
        /// Tolerance weight used for sensitivity test
        /// </summary>
        public Weight Tolerance { get; }

        /// <summary>
        /// Conventional weight value of the weight
        /// </summary>
        public Weight ConventionalWeight { get; }

        /// <summary>
        /// Class of this weight as a string
        /// </summary>
        public string WeightClassString { get; }

        /// <summary>
        /// Constructor for <see cref="SensitivitySpecification" />.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="tolerance"></param>
        /// <param name="weightClass"></param>
        public SensitivitySpecification(Device device, Weight referenceWeight, Weight tolerance, string weightClass)
            : base(device)
        {
            // The reference weight is stored twice.
            ReferenceWeight = referenceWeight;
            Tolerance = tolerance;
            // ConventionalWeight always equals the reference weight here. No separate conventional
            // value can be supplied.
            ConventionalWeight = referenceWeight;
            WeightClassString = weightClass;
        }
    }
}
