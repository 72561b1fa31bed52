using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
	/// <summary>
	/// Represents the states and results of a <see cref="SensitivityTest"/>
	/// </summary>
	public class SensitivityTestBaseResult : ObservableObject, ISensitivityTestBaseResult
	{
		// store the measurement
		private SensitivityTestBaseMeasurement _testWeightMeasurement = new SensitivityTestBaseMeasurement(new Weight(decimal.Zero, 0));

		/// <summary>
		/// The value of the empty balance
		/// </summary>
		public Weight EmptyPanWeighing => TestWeightMeasurement?.EmptyPanWeighing?.Reading;

		/// <summary>
		/// The value of the test weight
		/// </summary>
		public Weight TestWeightWeighing => TestWeightMeasurement?.TestWeightWeighing?.Reading;

		/// <summary>
		/// The deviation of the measurement
		/// </summary>
		public virtual Weight Deviation => TestWeightMeasurement != null && TestWeightMeasurement.Deviation != null
																? TestWeightMeasurement.Deviation
																: null;


		/// <summary>
		/// the measurement of the <see cref="SensitivityTestBaseResult"/>
		/// </summary>
		public virtual SensitivityTestBaseMeasurement TestWeightMeasurement
		{
			get
			{
				return _testWeightMeasurement;
			}
			set
			{
				_testWeightMeasurement = value;
				// Subscribes to the new measurement without unsubscribing from the previous one,
				// so an old measurement still raising events keeps forwarding them here. Assigning
				// null throws at this line.
				_testWeightMeasurement.PropertyChanged += SensitivityMeasurement_PropertyChanged;
				// Every dependent property, including TestResult, is recalculated after the
				// measurement is swapped.
				RaiseAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Indicated that a test is in progress, this is the group where readings should be added to
		/// </summary>
		public SensitivityTestBaseMeasurement PendingMeasurement { get; set; }

		/// <summary>
		/// Used internally to remember the <see cref="Weighing.Weight"/> that is used as tolerance
		/// </summary>
		public Weight ToleranceWeight { get; set; }

		/// <summary>
		/// Returns the result of the sensitivity test. When the value is withing spec the value <see cref="TestResult.Passed"/> is returned.
		/// </summary>
		public TestResult TestResult
		{
			get
			{
				if (Deviation == null)
				{
					return TestResult.Undetermined;
				}
				// Only the magnitude counts, so -2 and +2 both pass a tolerance of 2. Compares the
				// rounded deviation against the tolerance in grams; ToleranceWeight must be set,
				// via Reset, before a complete measurement is judged, or this throws.
				return Math.Abs(Deviation.RoundedValue) <= ToleranceWeight.Gram ? TestResult.Passed : TestResult.Failed;
			}
		}

		protected virtual void SensitivityMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two reading properties are forwarded; Deviation and TestResult are not
			// raised here and depend on RaiseAllPropertiesChanged elsewhere.
			if (e.PropertyName == nameof(SensitivityTestBaseMeasurement.EmptyPanWeighing))
			{
				RaisePropertyChanged(nameof(EmptyPanWeighing));
			}
			else if (e.PropertyName == nameof(SensitivityTestBaseMeasurement.TestWeightWeighing))
			{
				RaisePropertyChanged(nameof(TestWeightWeighing));
			}
		}

		/// <summary>
		/// creates a new measurement for a new balance test
		/// </summary>
		/// <param name="refWeight"></param>
		internal virtual void SetNewMeasurement(Weight refWeight, int decimals)
		{
            // The reference is rebuilt with the requested number of decimals, e.g. 500 g with
            // decimals 4 becomes a 500.0000 g reference.
            PendingMeasurement = new SensitivityTestBaseMeasurement(new Weight(refWeight.Gram, decimals));
			// The pending and the current measurement are the same instance, so readings added to
			// the pending one show up in the result.
			TestWeightMeasurement = PendingMeasurement;
		}

		/// <summary>
		/// Undo the last sample that was added
		/// </summary>
		public virtual void UndoAddWeightSample()
		{
			if (TestWeightMeasurement == null)
			{
				throw new InvalidOperationException();
			}
			// Undo removes steps in reverse order: a finished measurement loses its test-weight
			// reading first, then the empty-pan reading on the next call.
			if (TestWeightMeasurement.IsFinished)
			{
				TestWeightMeasurement.SetTestWeightWeighing(null);
				PendingMeasurement = TestWeightMeasurement;
			}
			else
			{
				if (TestWeightMeasurement.EmptyPanWeighing != null)
				{
					TestWeightMeasurement.SetEmptyPanWeighing(null);
					PendingMeasurement = TestWeightMeasurement;
				}
				else if (TestWeightMeasurement != null)
				{
					TestWeightMeasurement.SetEmptyPanWeighing(null);
					TestWeightMeasurement.SetTestWeightWeighing(null);
					PendingMeasurement = TestWeightMeasurement;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}

			RaiseAllPropertiesChanged();
		}

		/// <summary>
		/// Resets all results of the sensitivity test
		/// </summary>
		/// <param name="toleranceWeight"></param>
		public virtual void Reset(Weight toleranceWeight)
		{
			if (toleranceWeight == null)
			{
				throw new ArgumentNullException(nameof(toleranceWeight));
			}
			// The tolerance is replaced before the readings are cleared, so the following
			// notification reports Undetermined with the new tolerance in place.
			ToleranceWeight = toleranceWeight;
			TestWeightMeasurement.SetTestWeightWeighing(null);
			TestWeightMeasurement.SetEmptyPanWeighing(null);
			// With no pending measurement, a new measurement must be started before readings can
			// be recorded again.
			PendingMeasurement = null;
			RaiseAllPropertiesChanged();
		}
	}
}
