/*
 * Holds one linearity step as a fixed state, test weight and unit, plus a mutable timestamp that
 * notifies observers only when the new value differs.
 */
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
	public class LinearityStep : ObservableObject
	{
		public LinearityState State { get; }
		private DateTime? _timestamp;
		public DateTime? Timestamp
		{
			get { return _timestamp; }
			set
			{
				if (value != _timestamp)
				{
					_timestamp = value;
					RaisePropertyChanged();
				}
			}
		}
		public Weighing.Weight TestWeight { get; }
		public Weighing.Unit TestWeightUnit { get; }

		/// <summary>
		/// Internal, so steps are created only within this assembly.
		/// </summary>
		internal LinearityStep(LinearityState state, Weighing.Weight testWeight, Weighing.Unit testWeightUnit)
		{
			State = state;
			TestWeight = testWeight;
			TestWeightUnit = testWeightUnit;
		}
	}
}
