/*
 * Holds one step of a differential linearity sequence: a preload reading, a test-weight reading,
 * the preload step weight the step was created with, a temperature, and a Difference that is set
 * from outside. Storing a non-null reading stamps the current time, marks the step Done and
 * records the temperature. Storing null clears all three, and Undo uses this to roll a step back.
 * The mean-corrected difference is derived from Difference in grams.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// represents a Measurement of the linearity differential test
    /// </summary>
    public class McLinearityDifferentialTestMeasurement : LinearityBaseTestMeasurement
    {
        #region Fields

        private Weight _preloadWeight;
        private Weight _difference;
        private bool _isTemperatureNa;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the weight of the pre load step.
        /// </summary>
        public Weight PreLoadStepWeight { get; set; }

        /// <summary>
        /// Gets the pre load weight.
        /// </summary>
        public Weight PreLoadWeight
        {
            get { return _preloadWeight; }
            private set
            {
                _preloadWeight = value;
                RaisePropertyChanged("PreLoadWeight");
            }
        }

        /// <summary>
        /// Gets the temperature of the measurement
        /// </summary>
        public decimal? Temperature { get; private set; }

        /// <summary>
        /// Gets or sets a value indicting whether the temperature is n/a.
        /// </summary>
        public bool IsTemperatureNa
        {
            get { return _isTemperatureNa; }
            set
            {
                _isTemperatureNa = value;
                RaisePropertyChanged("IsTemperatureNa");
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="McLinearityDifferentialTestMeasurement"/> class.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="preLoadStepWeight">The weight of the pre-load step.</param>
        public McLinearityDifferentialTestMeasurement(int? number, Weight preLoadStepWeight, Unit measurementUnit)
            : base(number, measurementUnit)
        {
            // This may be null for steps that only take readings. The result class searches
            // backwards from the current index for the nearest step with a non-null value.
            PreLoadStepWeight = preLoadStepWeight;
        }

        #endregion Constructor

        #region Public Methods

        internal void SetPreLoadWeightSample(Weight preLoadWeight, decimal? temperature)
        {
            PreLoadWeight = preLoadWeight;
            
            // A null weight means the sample is being removed, so the step returns to None with no
            // timestamp or temperature.
            if (preLoadWeight == null)
            {
                Timestamp = null;
                StepState = EnumStepState.None;
                Temperature = null;
                IsTemperatureNa = false;
            }
            else
            {
                // DateTime.Now gives local time, not UTC.
                Timestamp = DateTime.Now;
                StepState = EnumStepState.Done;
                Temperature = temperature;
                // IsTemperatureNa is true only when a weight was stored without a temperature. It
                // is false after a clear.
                IsTemperatureNa = temperature == null;
            }

            RaisePropertyChanged("Timestamp");
            RaisePropertyChanged("Temperature");
        }

        /// <summary>
        /// This override leaves Temperature unchanged; the overload below adds the temperature
        /// handling.
        /// </summary>
        internal override void SetTestWeightSample(Weight testWeight)
        {
            TestWeight = testWeight;
            
            if (testWeight == null)
            {
                Timestamp = null;
                StepState = EnumStepState.None;
            }
            else
            {
                Timestamp = DateTime.Now;
                StepState = EnumStepState.Done;
            }

            RaisePropertyChanged("Timestamp");
        }

        internal void SetTestWeightSample(Weight testWeight, decimal? temperature)
        {
            // The timestamp and step state are updated first, and then the temperature follows the
            // same null rule as the preload sample.
            SetTestWeightSample(testWeight);

            if (testWeight == null)
            {
                Temperature = null;
                IsTemperatureNa = false;
            }
            else
            {
                Temperature = temperature;
                IsTemperatureNa = temperature == null;
            }
            RaisePropertyChanged("Temperature");
        }

        internal override void SetMeanCorrectedDifference(decimal mean)
        {
            // The expression is parsed as (Difference?.Gram - mean) ?? mean. For example, a
            // Difference of 10.003 g with a mean of 10.001 gives 0.002, and a null Difference
            // yields the mean itself. The result class calls this only for steps whose Difference
            // is set.
            MeanCorrectedDifference = Difference?.Gram - mean ?? mean;
        }

        internal override void Undo()
        {
            // The test weight is cleared before the preload. When both are held, one call clears
            // both and leaves the step in state None.
            if (TestWeight != null)
            {
                SetTestWeightSample(null, null);
            }
            if (PreLoadWeight != null)
            {
                SetPreLoadWeightSample(null, null);
            }
        }

        /// <summary>
        /// The result's AdjustDifference sets this only on every third step that has a preload
        /// reading, and sets it to null everywhere else.
        /// </summary>
        public Weight Difference
        {
            get { return _difference; }
            set
            {
                _difference = value;
                RaisePropertyChanged("Difference");
            }
        }

        #endregion Public Methods
    }
}
