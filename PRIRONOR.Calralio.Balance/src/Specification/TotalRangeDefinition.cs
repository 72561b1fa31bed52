using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Specification
{
	/// <summary>
	/// Definition of the total range.
	/// </summary>
	public class TotalRangeDefinition : ITotalRangeDefinition
	{
		/// <summary>
		/// Gets the decimal point definition.
		/// </summary>
		public int Dp { get; }

		/// <summary>
		/// Gets the lower limit of the total range.
		/// </summary>
		public Weight LowerLimit { get; }

		/// <summary>
		/// Gets the upper limit of the total range.
		/// </summary>
		public Weight UpperLimit { get; }

		/// <summary>
		/// Gets the step of the total range.
		/// </summary>
		public int Step { get; }

		/// <summary>
		/// Gets the anchor of the total range.
		/// </summary>
		public int Anchor { get; }

		/// <summary>
		/// Creates a new instance of the <see cref="TotalRangeDefinition" /> class.
		/// </summary>
		/// <remarks>(dp, lowerLimit, upperLimit, step, anchor)</remarks>
		/// <param name="dp">The decimal point definition.</param>
		/// <param name="lowerLimit">The lower limit of the total range.</param>
		/// <param name="upperLimit">The upper limit of the total range.</param>
		/// <param name="step">The step of the total range.</param>
		/// <param name="anchor">The anchor of the total range.</param>
		public TotalRangeDefinition(int dp, Weight lowerLimit, Weight upperLimit, int step, int anchor)
		{
			// The values are stored as given. Nothing checks that LowerLimit is below UpperLimit
			// or that Step is positive.
			Dp = dp;
			LowerLimit = lowerLimit;
			UpperLimit = upperLimit;
			Step = step;
			Anchor = anchor;
		}
	}
}
