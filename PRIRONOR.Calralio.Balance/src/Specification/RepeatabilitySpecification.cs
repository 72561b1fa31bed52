using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.Specification
{
	/// <summary>
	/// Container for specification of repeatability test.
	/// </summary>
	public class RepeatabilitySpecification : TestSpecification, IRepeatabilitySpecification
	{
		/// <summary>
		/// Return the number of points that require measuring
		/// </summary>
		public int Points { get; }

		/// <summary>
		/// Reference weight which is measured at each position
		/// </summary>
		public Weight ReferenceWeight { get; }

		/// <summary>
		/// Maximum level of non-conformity for this capacity range in vertical axes of the combined error plot
		/// </summary>
		public Weight ToleranceWeight { get; }

		/// <summary>
		/// Maximum level of non-conformity during fine readability for vertical axes of the combined error plot for reference weight in range 1
		/// </summary>
		public decimal? RepRefWtValueFineRange { get; }

		/// <summary>
		/// Maximum level of non-conformity during fine readability for vertical axes of the combined error plot for tolerance weight in range 1
		/// </summary>
		public decimal? RepTolWtValuePlusFineRange { get; }

        /// <summary>
        /// Constructor for <see cref="RepeatabilitySpecification"/>.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="points"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        /// <param name="repTolWtValuePlusFineRange"></param>
        public RepeatabilitySpecification(
            Device device,
            int points,
            Weight referenceWeight,
            Weight toleranceWeight,
            decimal? repTolWtValuePlusFineRange)
            : base(device)
        {
            // This overload leaves RepRefWtValueFineRange null.
            Points = points;
            ReferenceWeight = referenceWeight;
            ToleranceWeight = toleranceWeight;
            RepTolWtValuePlusFineRange = repTolWtValuePlusFineRange;
        }

        /// <summary>
        /// Constructor for <see cref="RepeatabilitySpecification"/> where the reference value for fine range readabiltiy is also supplied.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="points"></param>
        /// <param name="referenceWeight"></param>
        /// <param name="toleranceWeight"></param>
        /// <param name="repRefWtValueFineRange"></param>
        /// <param name="repTolWtValuePlusFineRange"></param>
        public RepeatabilitySpecification(
            Device device,
            int points,
            Weight referenceWeight,
            Weight toleranceWeight,
            decimal? repRefWtValueFineRange,
            decimal? repTolWtValuePlusFineRange)
            : base(device)
        {
            // Both fine-range values are set here. Either one may still be null.
            Points = points;
            ReferenceWeight = referenceWeight;
            ToleranceWeight = toleranceWeight;
            RepTolWtValuePlusFineRange = repTolWtValuePlusFineRange;
            RepRefWtValueFineRange = repRefWtValueFineRange;
        }

        /// <summary>
        /// Explicit-range overload. Its fine-range tolerance is a non-nullable decimal, so it is
        /// always set, and RepRefWtValueFineRange stays null.
        /// </summary>
        public RepeatabilitySpecification(
    Weight d1,
    Weight d2,
    Weight capacity1,
    Weight capacity2,
    Unit unit,
    int points,
    Weight referenceWeight,
    Weight toleranceWeight,
    decimal repTolWtValuePlusFineRange)
    : base(d1, d2, capacity1, capacity2, unit)
        {
            Points = points;
            ReferenceWeight = referenceWeight;
            ToleranceWeight = toleranceWeight;
            // The value is widened to decimal? here, so it is never null when built through this
            // overload.
            RepTolWtValuePlusFineRange = repTolWtValuePlusFineRange;
        }
    }
}
