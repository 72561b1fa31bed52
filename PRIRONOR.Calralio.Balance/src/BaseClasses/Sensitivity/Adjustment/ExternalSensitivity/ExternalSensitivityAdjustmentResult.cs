using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
    /// <summary>
    /// Represents the result of the sensitivity adjustment with external weight.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.IExternalSensitivityAdjustmentResult" />
    /// <seealso cref="PRIRONOR.Calralio.Controls.MVVM.ObservableObject" />
    internal class ExternalSensitivityAdjustmentResult : ObservableObject, IExternalSensitivityAdjustmentResult
    {
        /// <summary>
        /// The result starts with an in-progress placeholder measurement of zero grams, so the
        /// getters have an object before the first SetNewMeasurement.
        /// </summary>
        private ExternalSensitivityMeasurement _testWeightMeasurement =
            new ExternalSensitivityMeasurement(
                SensitivityAdjustmentState.Activated,
                SensitivityMeasurement.EnumStepState.InProgress,
                DateTime.Now,
                new Weight(decimal.Zero, 0));

        /// <summary>
        /// Gets the empty pan weighing.
        /// </summary>
        public Weight EmptyPanWeighing
        {
            get { return _testWeightMeasurement?.EmptyPanWeighing?.Reading; } 
        }

        /// <summary>
        /// Gets the test weight weighing.
        /// </summary>
        public Weight TestWeightWeighing
        {
            get { return _testWeightMeasurement?.TestWeightWeighing?.Reading; }
        }

        /// <summary>
        /// Gets the deviation.
        /// </summary>
        public Weight Deviation
        {
            get
            {
                // TestResult treats a null deviation as still in progress.
                if (TestWeightMeasurement == null || TestWeightMeasurement.Deviation == null)
                {
                    return null;
                }

                return TestWeightMeasurement.Deviation;
            }
        }

        /// <summary>
        /// Gets or sets the test weight measurement.
        /// </summary>
        public ExternalSensitivityMeasurement TestWeightMeasurement
        {
            get { return _testWeightMeasurement; }
            set
            {
                _testWeightMeasurement = value;
                // Replacing the measurement subscribes to the new one without unsubscribing from
                // the old one. Only EmptyPanWeighing and TestWeightWeighing changes are forwarded,
                // and a TestWeightWeighing change also announces Deviation and TestResult.
                _testWeightMeasurement.PropertyChanged += SensitivityMeasurement_PropertyChanged;
                RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets the pending measurement.
        /// </summary>
        public ExternalSensitivityMeasurement PendingMeasurement { get; set; }

        /// <summary>
        /// Gets the tolerance weight.
        /// </summary>
        public Weight ToleranceWeight { get; set; }

        public ExecutorResult TestResult
        {
            get
            {
                if (Deviation == null)
                {
                    return ExecutorResult.InProgress;
                }

                // The check passes when the absolute rounded deviation is at most the tolerance in
                // grams. For example, a deviation of -0.3 with a tolerance of 0.5 g passes, and
                // 0.6 fails. ToleranceWeight must have been set, for example through Reset, before
                // a deviation exists.
                return Math.Abs(Deviation.RoundedValue) <= ToleranceWeight.Gram ? ExecutorResult.Passed : ExecutorResult.NotPassed;
            }
        }

        private void SensitivityMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EmptyPanWeighing))
            {
                RaisePropertyChanged(nameof(EmptyPanWeighing));
            }
            else if (e.PropertyName == nameof(TestWeightWeighing))
            {
                RaisePropertyChanged(nameof(TestWeightWeighing));
                RaisePropertyChanged(nameof(Deviation));
                RaisePropertyChanged(nameof(TestResult));
            }
        }
        /// <summary>
        /// Sets the new measurement.
        /// </summary>
        /// <param name="refWeight">The reference weight.</param>
        /// <param name="decimals">The decimals.</param>
        internal void SetNewMeasurement(Weight refWeight, int decimals)
        {
            // The reference weight is copied at the requested number of decimals. The same object
            // becomes both the pending and the current measurement, so any change to one shows up
            // in the other.
            PendingMeasurement = new ExternalSensitivityMeasurement(
                SensitivityAdjustmentState.Activated,
                SensitivityMeasurement.EnumStepState.InProgress,
                DateTime.Now,
                new Weight(refWeight.Gram, decimals));

            TestWeightMeasurement = PendingMeasurement;
        }

        /// <summary>
        /// Undo adding the weight sample, before the measurement is continued
        /// </summary>
        public void UndoAddWeightSample()
        {
            if (TestWeightMeasurement == null)
            {
                throw new InvalidOperationException();
            }

            // Undo steps back one weighing at a time. A finished measurement loses its test weight
            // reading first, then the empty pan reading. Otherwise both readings are cleared.
            if (TestWeightMeasurement.IsFinished)
            {
                TestWeightMeasurement.SetTestWeightWeighing(null);
                PendingMeasurement = TestWeightMeasurement;
            }
            else if (TestWeightMeasurement.EmptyPanWeighing != null)
            {
                TestWeightMeasurement.SetEmptyPanWeighing(null);
                PendingMeasurement = TestWeightMeasurement;
            }
            else if(TestWeightMeasurement != null)
            {
                TestWeightMeasurement.SetEmptyPanWeighing(null);
                TestWeightMeasurement.SetTestWeightWeighing(null);
                PendingMeasurement = TestWeightMeasurement;
            }
            else 
            {
                throw new InvalidOperationException();
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Resets the specified tolerance weight.
        /// </summary>
        /// <param name="toleranceWeight">The tolerance weight.</param>
        public void Reset(Weight toleranceWeight)
        {
            if (toleranceWeight == null)
            {
                throw new ArgumentNullException(nameof(toleranceWeight));
            }

            ToleranceWeight = toleranceWeight;

            // Reset clears both readings on the current measurement but keeps the object and its
            // reference weight. Only the pending measurement is dropped.
            TestWeightMeasurement.SetTestWeightWeighing(null);
            TestWeightMeasurement.SetEmptyPanWeighing(null);
            PendingMeasurement = null;

            RaiseAllPropertiesChanged();
        }
    }
}
