/*
 * Keeps the list of differential linearity steps and derives their statistics.
 * SetNumberOfWeightSteps builds the steps, and then preload and test samples fill the current
 * step. AdjustDeviation recomputes the mean, each step's mean-corrected difference and chained
 * deviation, and the overall linearity deviation. Undo removes the latest sample and recomputes
 * only when a preload remains.
 */
using System;
using System.Linq;

using System.Runtime.CompilerServices;



using PRIRONOR.Calralio.Balance.Weighing;

// ReSharper disable once CheckNamespace
namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential
{
    public class LinearityDifferentialTestResult : LinearityBaseTestResult
    {
        /// <summary>
        /// The cast throws if the current entry is not a differential measurement.
        /// </summary>
        public override LinearityBaseTestMeasurement CurrentMeasurement => (LinearityDifferentialTestMeasurement)Measurements[CurrentIndex];

        public Weight PreloadStepWeight => ((LinearityDifferentialTestMeasurement)CurrentMeasurement)?.PreLoadStepWeight;
        /// <summary>
        /// Counts the test measurements that have a preload reading recorded.
        /// </summary>
        public int PreloadWeightCount => TestMeasurements.Count(m => m != null && ((LinearityDifferentialTestMeasurement)m).PreLoadWeight != null);

        public void SetPreloadWeightSample(IWeightSample weightSample)
        {
            ((LinearityDifferentialTestMeasurement)CurrentMeasurement).SetPreLoadWeightSample(weightSample.Reading);
        }

        #region private methods
        protected override void AdjustDeviation()
        {
            // With no test weight on the first step there is nothing to compare, so the statistics
            // reset to null.
            if (CurrentIndex == 0 && Measurements[CurrentIndex].TestWeight == null)
            {
                Measurements[CurrentIndex].ClearDeviation();
                MeanOfDifference = null;
                LinearityDeviation = null;
                return;
            }

            // Mean in grams of all recorded test weights across every step; readings of 200.02 g
            // and 199.98 g give 200.00 g, and no readings give 0.
            decimal linearityMean = Measurements.Any(m => m != null && m.TestWeight != null)? Measurements.Where(m => m != null && m.TestWeight != null).Select(m => m.TestWeight.Gram).Average() : 0M;
            decimal previous = 0M;
            // Each step's deviation builds on the previous recorded step's unrounded deviation, so
            // the loop must run in index order. Steps without a test weight get a zero difference
            // and a cleared deviation, and they do not advance the chain.
            for (int i = 0; i <= CurrentIndex; i++)
            {
                if (Measurements[i].TestWeight != null)
                {
                    Measurements[i].SetMeanCorrectedDifference(linearityMean);
                    Measurements[i].SetDeviation(previous, DeviationDecimal);

                    previous = Measurements[i].DeviationUnrounded;
                }
                else // undo test weight
                {
                    Measurements[i].SetMeanCorrectedDifference(0M);
                    Measurements[i].ClearDeviation();
                } 
            }

            MeanOfDifference = new Weight(linearityMean, DeviationDecimal);

            // The linearity deviation is the largest absolute deviation in grams, or 0 when no
            // step has one.
            decimal m_maxDeviationA = 0M;
            if (Measurements.Any(m => m != null && m.TestWeight != null && m.DeviationAbs != null))
                m_maxDeviationA = Measurements.Where(m => m != null && m.TestWeight != null && m.DeviationAbs != null).Select(y => y.DeviationAbs.Gram).Max(); 
            LinearityDeviation = new Weight(m_maxDeviationA, DeviationDecimal);


        }

        public override void Undo()
        {
            LinearityDifferentialTestMeasurement currentMeasurement = (LinearityDifferentialTestMeasurement) CurrentMeasurement;
            if (currentMeasurement == null)
                return;

            // An untouched step has nothing to undo yet, so undo moves back to the previous
            // step.
            if (currentMeasurement.StepState == EnumStepState.None && CurrentIndex > 0)
            {
                CurrentIndex--;
                currentMeasurement = (LinearityDifferentialTestMeasurement)Measurements[CurrentIndex];
            }

            // Recalculation runs only when the preload survived, which means a test weight was
            // removed.
            currentMeasurement.Undo();
            if(currentMeasurement.PreLoadWeight != null)
                AdjustDeviation();

        }
        #endregion

        #region protected methods
        /// <summary>
        /// The step count is capacity divided by test weight, truncated and capped at 10: 2200 g
        /// over 300 g gives 7, and over 200 g gives 11, which is capped to 10. Step i gets a
        /// preload of i-1 test weights (0, 200, 400 g, and so on). A zero test weight makes the
        /// decimal division throw.
        /// </summary>
        protected override void SetNumberOfWeightSteps(Weight capacityWeight, Weight testWeight,Unit measurementUnit)
        {
            int numberOfWeightSteps = (int)(capacityWeight.Gram / testWeight.Gram);
            decimal value = 0M;
            if (numberOfWeightSteps > 10)
            { 
                // more than defined as maximum number of linearity test
                numberOfWeightSteps = 10;
            }

            Measurements.Clear();// clear the default measurements that were added in base class          
            for (int i = 0; i < numberOfWeightSteps; i++)
            {
                LinearityDifferentialTestMeasurement m = new LinearityDifferentialTestMeasurement(i + 1, new Weight(value, testWeight.Decimals),measurementUnit);
                AddTestMeasurement(m);
                value = value + testWeight.Gram;
            }
        }

        #endregion

    }
}
