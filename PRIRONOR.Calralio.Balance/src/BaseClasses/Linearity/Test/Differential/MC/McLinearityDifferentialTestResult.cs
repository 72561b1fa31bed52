using System.Linq;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// Contains the result of an <see cref="McLinearityDifferentialBaseTestActivity"/>.
    /// </summary>
    internal class McLinearityDifferentialTestResult : LinearityBaseTestResult
    {
        #region Properties


        /// <summary>
        /// Gets the <see cref="LinearityBaseTestMeasurement"/> of the current index.
        /// </summary>
        public override LinearityBaseTestMeasurement CurrentMeasurement
        {
            // The cast fails if a measurement of another type has been added to Measurements.
            get { return (McLinearityDifferentialTestMeasurement) Measurements[CurrentIndex]; }
        }
        /// <summary>
        /// Gets the index of the current <see cref="McLinearityDifferentialTestMeasurement"/>.
        /// </summary>
        public int CurrentMeasurementIndex
        {
            get { return CurrentIndex; }
        }

        /// <summary>
        /// Gets the test step <see cref="Weight"/>.
        /// </summary>
        public Weight PreloadStepWeight
        {
            get { return GetCurrentPreLoadStepWeight(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the weight sample for the first step of a Linearity-Test-Tupel (Preload).
        /// </summary>
        /// <param name="weightSample">The weight of the preload.</param>
        /// <param name="temperature">The temperature.</param>
        public void SetPreloadWeightSample(IWeightSample weightSample, decimal? temperature = null)
        {
            ((McLinearityDifferentialTestMeasurement) CurrentMeasurement).SetPreLoadWeightSample(weightSample.Reading, temperature);

            AdjustDifference();
            AdjustDeviation();

            // adjust the steps
            SetNextMeasurement();
        }

        /// <summary>
        /// Sets the weight sample for the test weight step of a Linearity-Test-Tupel.
        /// </summary>
        /// <param name="weightSample">The weight of the test load.</param>
        /// <param name="temperature">The temperature.</param>
        public void SetTestWeightSample(IWeightSample weightSample, decimal? temperature = null)
        {
            ((McLinearityDifferentialTestMeasurement) CurrentMeasurement).SetTestWeightSample(weightSample.Reading, temperature);

            // adjust the steps
            SetNextMeasurement();
        }

        /// <summary>
        /// Undoes the last weight step.
        /// </summary>
        public override void Undo()
        {
            var current = (McLinearityDifferentialTestMeasurement)CurrentMeasurement;
            if (current == null)
            {
                return;
            }

            // A fresh, empty current entry is undone by stepping back to the previous entry that
            // was recorded.
            if (current.StepState == EnumStepState.None &&
                CurrentIndex > 0)
            {
                CurrentIndex--;
                current = (McLinearityDifferentialTestMeasurement)Measurements[CurrentIndex];
            }
            current.Undo();
            // Differences and deviations are recomputed so that the values of the undone reading
            // disappear.
            AdjustDifference();
            AdjustDeviation();
        }

        /// <summary>
        /// Sets the deviation decimal from the test and preload weight.
        /// </summary>
        /// <param name="d1">The test weight.</param>
        /// <param name="d2">The preload weight.</param>
        public override void SetDeviationDecimal(Weight d1, Weight d2)
        {
            // The deviation shows two more decimals than the preload weight, or the test weight
            // when no preload exists; a preload with 3 decimals yields 5.
            DeviationDecimal = 2 + (d2?.Decimals ?? d1.Decimals);
        }

        #endregion Public Methods

        #region Private Or Protected Methods

        /// <summary>
        /// Sets the number of weight test steps for this test.
        /// </summary>
        /// <param name="capacityWeight"></param>
        /// <param name="testWeight">The test weight.</param>
        /// <param name="measurementUnit">The <see cref="Unit"/> of the measurement.</param>
        protected override void SetNumberOfWeightSteps(Weight capacityWeight, Weight testWeight, Unit measurementUnit)
        {
            // To calc the number of test steps the capacity weight is divided through the test weight
            int numberOfSteps = (int)(capacityWeight.Gram/testWeight.Gram);
            decimal preloadWeight = 0;
            if (numberOfSteps > 10)
                numberOfSteps = 10;

            Measurements.Clear();

            // Each step adds three measurements: a numbered one that carries the cumulative
            // preload weight, followed by two unnumbered ones for the test weight and the second
            // preload. Preloads are 0, t, 2t and so on.
            for (int i = 0; i < numberOfSteps; i++)
            {
                var measurement = new McLinearityDifferentialTestMeasurement(i + 1,
                    new Weight(preloadWeight, testWeight.Decimals), measurementUnit);
                AddTestMeasurement(measurement);

                measurement = new McLinearityDifferentialTestMeasurement(null, null, measurementUnit);
                AddTestMeasurement(measurement);

                measurement = new McLinearityDifferentialTestMeasurement(null, null, measurementUnit);
                AddTestMeasurement(measurement);

                preloadWeight += testWeight.Gram;
            }
        }

        /// <summary>
        /// Adjust the difference of the measurements and ist deviation.
        /// </summary>
        public void AdjustDifference()
        {
            // The difference exists only on the last entry of each triple (index 2, 5, 8...) once
            // its preload has been recorded; in every other case it is cleared.
            if ((CurrentIndex + 1)%3 != 0 || ((McLinearityDifferentialTestMeasurement)CurrentMeasurement).PreLoadWeight == null)
            {
                ((McLinearityDifferentialTestMeasurement) CurrentMeasurement).Difference = null;
                CurrentMeasurement.ClearDeviation();
            }
            else
            {
                ((McLinearityDifferentialTestMeasurement) CurrentMeasurement).Difference = new Weight(
                    ((McLinearityDifferentialTestMeasurement) Measurements[CurrentIndex - 1]).TestWeight.Gram
                    - ((((McLinearityDifferentialTestMeasurement) Measurements[CurrentIndex - 2]).PreLoadWeight.Gram
                        + ((McLinearityDifferentialTestMeasurement) Measurements[CurrentIndex]).PreLoadWeight.Gram)/2),
                    DeviationDecimal - 1);                
            }
        }

        /// <summary>
        /// Adjust the linearity deviation from the <see cref="Weight"/> measured.
        /// </summary>
        protected override void AdjustDeviation()
        {
            // Calculate Mean of differences
            decimal meanOfDifferences = Measurements.Any(m => m != null && ((McLinearityDifferentialTestMeasurement) m).Difference != null)
                ? Measurements.Where(m => m != null && ((McLinearityDifferentialTestMeasurement) m).Difference != null).Average(m => ((McLinearityDifferentialTestMeasurement) m).Difference.Gram)
                : 0;

            decimal lastDeviation = 0;
            // The loop starts at 1 because index 0 is always the first preload of a triple and
            // never carries a difference.
            for (int i = 1; i <= CurrentIndex; i++)
            {
                // Mittelwert bilden, Abweichung aus Mittelwert in [%] und Delta gegenüber letzte Stelle
                if (((McLinearityDifferentialTestMeasurement) Measurements[i]).Difference != null)
                {
                    Measurements[i].SetMeanCorrectedDifference(meanOfDifferences);
                    // Each deviation is computed relative to the previous step's unrounded
                    // deviation, so the order of iteration matters.
                    Measurements[i].SetDeviation(lastDeviation, DeviationDecimal);
                    lastDeviation = Measurements[i].DeviationUnrounded;
                }
            }
            MeanOfDifference = new Weight(meanOfDifferences, DeviationDecimal);

            decimal deviation = 0;
            if (Measurements.Any(m => m != null && ((McLinearityDifferentialTestMeasurement) m).Difference != null && m.DeviationAbs != null))
            {
                deviation = Measurements.Where(m => m != null && ((McLinearityDifferentialTestMeasurement) m).Difference != null && m.DeviationAbs != null)
                    .Max(y => y.DeviationAbs.Gram);    
            }
            // The linearity deviation is the largest absolute deviation, and 0 when none exists
            // yet.
            LinearityDeviation = new Weight(deviation, DeviationDecimal);
        }

        private Weight GetCurrentPreLoadStepWeight()
        {
            Weight result = null;
            // If Measurements is empty the result is Weight.Zero, but the loop still indexes
            // Measurements[CurrentIndex].
            if (Measurements.Count < 1)
            {
                result = Weight.Zero;
            }
            // The search walks backward to the nearest numbered measurement, because only the
            // first entry of each triple carries a preload step weight.
            for (int i = CurrentIndex; i >= 0; i--)
            {
                if (((McLinearityDifferentialTestMeasurement) Measurements[i]).PreLoadStepWeight != null)
                {
                    result = ((McLinearityDifferentialTestMeasurement) Measurements[i]).PreLoadStepWeight;
                    break;
                }
            }
            return result;
        }

        #endregion Protected Members
    }
}
