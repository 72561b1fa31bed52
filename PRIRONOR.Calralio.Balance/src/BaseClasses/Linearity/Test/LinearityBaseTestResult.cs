/*
 * Base for the outcome of a linearity test: it owns the ordered measurements, a cursor
 * CurrentIndex to the active one, and the summary weights from which TestResult is derived. Reset
 * stores the capacity, test and tolerance weights and has the derived class build the steps
 * through SetNumberOfWeightSteps. Each SetTestWeightSample stores a reading in the current step,
 * lets the derived AdjustDeviation recompute, and then advances the cursor once that step is Done.
 * Measurements are exposed read-only, and any change inside a measurement is re-raised as a
 * TestMeasurements change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    public abstract class LinearityBaseTestResult : ObservableObject, ILinearityTestResult
    {
        protected const int MaxNumberOfMeasurements = 10;
        protected readonly ObservableCollection<LinearityBaseTestMeasurement> Measurements = new ObservableCollection<LinearityBaseTestMeasurement>();
        private Weight _capacityWeight;
        private Weight _testWeight;
        private Weight _meanOfDifference;
        private Weight _linearityDeviation;
        /// <summary>
        /// Position in Measurements; CurrentMeasurement indexes with it, so an empty list or an
        /// out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        protected int CurrentIndex;

        protected abstract void AdjustDeviation();
        public abstract void Undo();
        protected abstract void SetNumberOfWeightSteps(Weight capacityWeight, Weight testWeight, Unit measurementUnit);
        private ReadOnlyObservableCollection<LinearityBaseTestMeasurement> _readonlyTestMeasurements;

        /// <summary>
        /// Created once and wrapping the live collection, so measurements added later appear
        /// without a new wrapper.
        /// </summary>
        public virtual ReadOnlyObservableCollection<LinearityBaseTestMeasurement> TestMeasurements =>
            _readonlyTestMeasurements ?? (_readonlyTestMeasurements =
                new ReadOnlyObservableCollection<LinearityBaseTestMeasurement>(Measurements));

        #region Properties
        public Unit DisplayUnit { get; set; }
        public int DeviationDecimal { get; protected set; }

        /// <summary>
        /// One decimal more than d2, or than d1 when d2 is null; for example d2 null and d1 with 3
        /// decimals give 4. d1 must be non-null whenever d2 is null.
        /// </summary>
        public virtual void SetDeviationDecimal(Weight d1, Weight d2)
        {
            DeviationDecimal = 1 + (d2?.Decimals ?? d1.Decimals);
        }

        public Weight WeightRange { get; set; }
        public Weight MeanOfDifference { get => _meanOfDifference; set { _meanOfDifference = value; RaisePropertyChanged(nameof(MeanOfDifference)); } }
        public Weight LinearityDeviation { get => _linearityDeviation; set { _linearityDeviation = value; RaisePropertyChanged(nameof(LinearityDeviation)); } }
        public Weight LinearityTolerance { get; set; }
        /// <summary>
        /// Undetermined until a deviation exists. While fewer steps are Done than exist, the
        /// outcome is InTolerance or OutOfTolerance; once every step is Done it becomes Passed or
        /// Failed. The deviation's rounded value is compared with the tolerance in grams, and
        /// equality counts as within tolerance.
        /// </summary>
        public TestResult TestResult
        {
            get
            {
                if (LinearityDeviation == null) return TestResult.Undetermined;
                if (CountMeasurementFinished() < TestMeasurements.Count())
                    return LinearityDeviation.RoundedValue <= LinearityTolerance.Gram 
                               ? TestResult.InTolerance 
                               : TestResult.OutOfTolerance;
                return LinearityDeviation.RoundedValue <= LinearityTolerance.Gram 
                           ? TestResult.Passed 
                           : TestResult.Failed;
            }
        }
        public virtual LinearityBaseTestMeasurement CurrentMeasurement => Measurements[CurrentIndex];

        #endregion

        private void LinearityMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(TestMeasurements));
        }

        #region Measurement and its Result
        /// <summary>
        /// Advances only past a finished step and never past the last one, so CurrentMeasurement
        /// stays valid after the test ends.
        /// </summary>
        internal void SetNextMeasurement()
        {
            // Check whether IndexTestWeight is finished; move cursor to next IndexTestWeight
            if (CurrentMeasurement.StepState == EnumStepState.Done && !IsMeasurementFinished())
            {
                CurrentIndex++;
            }
        }

        /// <summary>
        /// Subscribing here lets every step change refresh TestMeasurements for bound views.
        /// </summary>
        internal void AddTestMeasurement(LinearityBaseTestMeasurement measurement)
        {
            Measurements.Add(measurement);
            measurement.PropertyChanged += LinearityMeasurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Range for equality test = test weight.
        /// </summary>
        public virtual void SetWeightRange()
        {
            WeightRange = _testWeight;
        }

        public void SetWeightRange(Weight rangeWeight)
        {
            WeightRange = rangeWeight;
        }

        /// <summary>
        /// The order matters: the reading is stored first, AdjustDeviation then sees it, and the
        /// cursor moves last so the deviation belongs to the step just measured.
        /// </summary>
        public virtual void SetTestWeightSample(IWeightSample weightSample)
        {
            CurrentMeasurement.SetTestWeightSample(weightSample.Reading);
            AdjustDeviation();

            SetNextMeasurement();
        }

        /// <summary>
        /// False when no steps exist; true only when the cursor is on the last step and that step
        /// is Done.
        /// </summary>
        public bool IsMeasurementFinished()
        {
            if (Measurements.Count == 0) return false;
            return CurrentMeasurement.StepState == EnumStepState.Done &&
                   ReferenceEquals(CurrentMeasurement, Measurements.Last());
        }

        public int CountMeasurementFinished()
        {
            return TestMeasurements.Count(m => m != null && m.StepState == EnumStepState.Done);
        }
        #endregion

        /// <summary>
        /// A null capacity or test weight throws ArgumentNullException. The cursor and the summary
        /// weights are cleared before the derived class builds the steps, and the weight range
        /// returns to the test weight.
        /// </summary>
        public void Reset(Weight capacityWeight, Weight testWeight, Weight toleranceWeight, Unit measurementUnit)
        {
            if (capacityWeight == null || testWeight == null)
            {
                throw new ArgumentNullException(nameof(capacityWeight));
            }
            _capacityWeight = capacityWeight;
            _testWeight = testWeight;
            LinearityTolerance = toleranceWeight;

            WeightRange = testWeight;
            CurrentIndex = 0;
            MeanOfDifference = null;
            LinearityDeviation = null;
            SetNumberOfWeightSteps(_capacityWeight, _testWeight, measurementUnit);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// True as soon as any step has started or finished, so a single in-progress step already
        /// counts as unsaved.
        /// </summary>
        public bool HasUnsavedMeasurements => TestMeasurements.Any(tm => tm.StepState == EnumStepState.InProgress
                                                                         || tm.StepState == EnumStepState.Done);
    }
}
