/*
 * Keeps the list of eccentricity measurements for one test run and derives the run's deviation and
 * pass/fail result from them. Reset must be called first: it clears the list and stores the
 * tolerance that TestResult and each measurement's weighing rely on. After that, SetNewMeasurement
 * appends a pending measurement and SetPendingMeasurement fills it with a weight sample. It also
 * passes in the first measurement's reading as the reference for later positions. Every
 * measurement's PropertyChanged is re-raised as a change of all properties, so bound views refresh
 * whenever any row changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    public class EccentricityBaseResult : ObservableObject, IEccentricityBaseResult
    {
        /// <summary>
        /// Created lazily by BaseTestMeasurements; TestMeasurements wraps this same collection, so
        /// both always show the same items.
        /// </summary>
        protected ObservableCollection<EccentricityBaseMeasurement> Measurements;

        public virtual ObservableCollection<EccentricityBaseMeasurement> BaseTestMeasurements
        {
            get { return Measurements ?? (Measurements = new ObservableCollection<EccentricityBaseMeasurement>()); }
        }

        protected ReadOnlyObservableCollection<EccentricityBaseMeasurement> _readonlyTestMeasurements;

        public virtual ReadOnlyObservableCollection<EccentricityBaseMeasurement> TestMeasurements
            => _readonlyTestMeasurements ?? (_readonlyTestMeasurements = new ReadOnlyObservableCollection<EccentricityBaseMeasurement>(BaseTestMeasurements));

        public int NumberOfTestMeasurementsRequested { get; set; }

        public int ActualNumberOfTestMeasurements => BaseTestMeasurements.Count();

        public int NumberOfTestMeasurementsFinished => BaseTestMeasurements.Count(m => m.IsFinished);

        public EccentricityBaseMeasurement PendingMeasurement { get; set; }

        /// <summary>
        /// Null until at least two measurements are finished; after that, the largest deviation
        /// among finished measurements with Position above 1, so position 1 only serves as the
        /// reference.
        /// </summary>
        public Weight EccentricityDeviation
        {
            get
            {
                Weight deviation = null;
                if (BaseTestMeasurements.Count(m => m.IsFinished) >= 2)
                {
                    deviation = BaseTestMeasurements.Where(m => m.IsFinished && m.Position > 1).Select(m => m.Deviation).Max();
                }
                return deviation;
            }
        }

        protected Weight ToleranceWeight { get; set; }

        public virtual TestResult TestResult
        {
            get
            {
                // Undetermined whenever fewer than two measurements are finished.
                if (EccentricityDeviation == null)
                {
                    return TestResult.Undetermined;
                }

                // The rounded deviation is compared with the tolerance in grams; a deviation equal
                // to the tolerance still passes.
                if (EccentricityDeviation.RoundedValue > ToleranceWeight.Gram)
                {
                    return TestResult.Failed;
                }

                return TestResult.Passed;
            }
        }

        public virtual void SetNewMeasurement(Weight refWeight, int position)
        {
            PendingMeasurement = new EccentricityBaseMeasurement(position);

            AddTestMeasurement(PendingMeasurement);
        }

        public virtual void SetPendingMeasurement(IWeightSample currentWeightSample)
        {
            // Position 1 is weighed without a reference; later positions are weighed against the
            // reading of the first measurement in the list.
            var refWeight = PendingMeasurement.Position > 1 ? BaseTestMeasurements.First().TestWeightWeighing.Reading : null;

            PendingMeasurement.SetTestWeightWeighing(currentWeightSample, refWeight, ToleranceWeight);
        }

        internal void AddTestMeasurement(EccentricityBaseMeasurement eccentricityMeasurement)
        {
            BaseTestMeasurements.Add(eccentricityMeasurement);
            // Subscribing here is what lets a finished weighing update EccentricityDeviation and
            // TestResult in bound views; UndoAddWeightSample and Reset detach it again.
            eccentricityMeasurement.PropertyChanged += EccentricityBaseMeasurement_PropertyChanged;
            RaiseAllPropertiesChanged();
        }

        protected void EccentricityBaseMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Needs more than one measurement, otherwise it throws. Example: three rows with the third
        /// still unfinished; the third is detached and removed, then the second is cleared and
        /// becomes the pending step again.
        /// </summary>
        public virtual void UndoAddWeightSample()
        {
            if (BaseTestMeasurements.Count > 1)
            {
                if (!BaseTestMeasurements.Last().IsFinished)
                {
                    BaseTestMeasurements.Last().PropertyChanged -= EccentricityBaseMeasurement_PropertyChanged;
                    // TestMeasurements wraps the same collection, so its Count matches
                    // BaseTestMeasurements here.
                    BaseTestMeasurements.RemoveAt(TestMeasurements.Count - 1);
                }

                BaseTestMeasurements.Last().ClearMeasurement(); // ehm..., not very elegant, but allows for test measurement rows to keep there place in the window

                PendingMeasurement = BaseTestMeasurements.Last();

                PendingMeasurement.StepState = EccentricityBaseMeasurement.EnumStepState.InProgress;

                RaiseAllPropertiesChanged();
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        public virtual void Reset(Weight toleranceWeight, int numberOfMeasurements)
        {
            // A null tolerance is rejected before anything is cleared, so the existing
            // measurements survive a failed call.
            if (toleranceWeight == null)
            {
                throw new System.ArgumentNullException(nameof(toleranceWeight));
            }

            // Handlers are detached before clearing so that removed measurements no longer trigger
            // refreshes on this result.
            foreach (var testMeasurement in BaseTestMeasurements)
            {
                testMeasurement.PropertyChanged -= EccentricityBaseMeasurement_PropertyChanged;
            }

            PendingMeasurement = null;
            BaseTestMeasurements.Clear();

            ToleranceWeight = toleranceWeight;
            NumberOfTestMeasurementsRequested = numberOfMeasurements;
        }
    }
}
