/*
 * Base for one step of a linearity test, holding the step state, the test weight reading, a mean
 * correction and the deviation derived from them, each raising PropertyChanged so owners and views
 * update. Derived classes decide how readings and mean corrections are stored through the two
 * abstract setters. SetDeviation combines a computed value with MeanCorrectedDifference,
 * ClearDeviation empties the result, and Undo removes the reading through the abstract setter.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    public abstract class LinearityBaseTestMeasurement : ObservableObject
    {
        private EnumStepState _stepState;
        private Weight _testWeight;
        private decimal _meanCorrectedDifference;

        #region Properties

        public EnumStepState StepState
        {
            get => _stepState; set
            {
                _stepState = value;
                RaisePropertyChanged(nameof(StepState));
            }
        }

        public Weight TestWeight
        {
            get => _testWeight;
            protected set
            {
                _testWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }

        public decimal MeanCorrectedDifference
        {
            get => _meanCorrectedDifference;
            protected set
            {
                _meanCorrectedDifference = value;
                RaisePropertyChanged(nameof(MeanCorrectedDifference));
            }
        }

        /// <summary>
        /// Number refers to the serial number of the LinearityMeasurement
        /// </summary>
        public int? Number { get; set; }

        /// <summary>
        /// Raw deviation value determined from the reading.
        /// </summary>
        public decimal DeviationUnrounded { get; private set; }

        public Weight DeviationAbs { get; private set; }

        public DateTime? Timestamp { get; protected set; }

        #endregion

        /// <summary>
        /// Unit for parsing measurement result values in display.
        /// </summary>
        public Unit DisplayUnit { get; }

        internal abstract void SetTestWeightSample(Weight testWeight);
        internal abstract void SetMeanCorrectedDifference(decimal mean);

        /// <summary>
        /// Internal, so only this assembly creates steps; each starts in the None state with the
        /// unit fixed for its lifetime.
        /// </summary>
        internal LinearityBaseTestMeasurement(int? number, Unit measurementUnit)
        {
            StepState = EnumStepState.None;
            Number = number;
            DisplayUnit = measurementUnit;
        }

        /// <summary>
        /// The sign is kept in DeviationUnrounded but dropped in DeviationAbs. Example: value
        /// -0.03, MeanCorrectedDifference 0.01, decimals 2 give DeviationUnrounded -0.02 and
        /// DeviationAbs 0.02 with 2 decimals.
        /// </summary>
        internal virtual void SetDeviation(decimal value, int decimals)
        {
            // Add truncated arithmetic means to correct for rounding error
            DeviationUnrounded = value + MeanCorrectedDifference;
            DeviationAbs = new Weight(Math.Abs(DeviationUnrounded), decimals);
            RaisePropertyChanged(nameof(DeviationUnrounded));
            RaisePropertyChanged(nameof(DeviationAbs));
        }

        /// <summary>
        /// Removes a reading only when one exists, by passing null to the derived setter; any
        /// further rollback is left to overrides.
        /// </summary>
        internal virtual void Undo()
        {
            if (TestWeight != null)
            {
                SetTestWeightSample(null);
            }
        }

        /// <summary>
        /// Returns the deviation to its empty form, zero and null, notifying both properties so
        /// bound views clear.
        /// </summary>
        internal void ClearDeviation()
        {
            DeviationUnrounded = 0m;
            DeviationAbs = null;
            RaisePropertyChanged(nameof(DeviationUnrounded));
            RaisePropertyChanged(nameof(DeviationAbs));
        }
    }
}
