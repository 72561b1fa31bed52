/*
 * Stores readings for an absolute linearity test, in which the load rises by one test weight per
 * step, and computes the deviation of each step. Each reading goes into the current measurement.
 * AdjustDeviation then recomputes step differences, their mean, a deviation accumulated along the
 * steps and the largest absolute deviation. After that the result moves on and WeightRange is
 * refreshed from the new current measurement. Undo clears one measurement and repeats the same
 * recalculation.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute
{
    public class LinearityAbsoluteTestResult : LinearityBaseTestResult
    {
        public override void SetWeightRange()
        {
            // The cast assumes every measurement is a LinearityAbsoluteTestMeasurement, which
            // SetNumberOfWeightSteps creates.
            WeightRange = ((LinearityAbsoluteTestMeasurement)CurrentMeasurement).TestLoadStepWeight;
        }

        public override void SetTestWeightSample(IWeightSample weightSample)
        {
            CurrentMeasurement.SetTestWeightSample(weightSample.Reading);
            // Deviation is recomputed before SetNextMeasurement, while CurrentIndex still refers
            // to the measurement that took the reading; WeightRange is then read from the
            // measurement that is current after the move.
            AdjustDeviation();
            SetNextMeasurement();
            SetWeightRange();
        }
        protected override void AdjustDeviation()
        {
            var currentMeasurement = (LinearityAbsoluteTestMeasurement)Measurements[CurrentIndex];
            // Calculate difference while it's not a first measurement.
            if (CurrentIndex == 0)
            {
                // The first step has no predecessor, so it has no difference; its deviation is the
                // zero reference, or cleared together with both summaries while it holds no
                // reading.
                currentMeasurement.Difference = null;
                if (currentMeasurement.StepState == EnumStepState.None)
                {
                    currentMeasurement.ClearDeviation();
                    MeanOfDifference = null;
                    LinearityDeviation = null;
                    return;
                }
                currentMeasurement.SetDeviation(0.0M, DeviationDecimal);
            }
            else if (currentMeasurement.TestWeight != null)
            {
                // Step difference, e.g. readings 200.1 g and 400.1 g give 200.0 g.
                currentMeasurement.Difference = currentMeasurement.TestWeight - Measurements[CurrentIndex - 1].TestWeight;
            }
            else
            {
                currentMeasurement.Difference = null;
                currentMeasurement.ClearDeviation();
            }

            // Correct mean value with allocation of the difference rate between
            // the measurements.
            var valuesMean = Measurements.Any(m => m is LinearityAbsoluteTestMeasurement lTestMeasurement && lTestMeasurement.Difference != null) ? (
                Measurements
                .Where(m => m is LinearityAbsoluteTestMeasurement lTestMeasurement && lTestMeasurement.Difference != null)
                .Select(m => ((LinearityAbsoluteTestMeasurement)m).Difference.Gram).Average()
            ) : 0.0M;
            // Only steps 1 to CurrentIndex are revisited: each measured step gets the mean and the
            // running deviation of the last measured step, so deviations accumulate; unmeasured
            // steps are reset and do not break the chain.
            decimal deviation = 0.0M;
            for (var i = 1; i <= CurrentIndex; ++i)
            {
                if (Measurements[i].TestWeight != null)
                {
                    Measurements[i].SetMeanCorrectedDifference(valuesMean);
                    Measurements[i].SetDeviation(deviation, DeviationDecimal);
                    deviation = Measurements[i].DeviationUnrounded;
                }
                else
                {
                    Measurements[i].SetMeanCorrectedDifference(0.0M);
                    Measurements[i].ClearDeviation();
                }
            }
            MeanOfDifference = new Weight(valuesMean, DeviationDecimal);

            decimal tempDev = 0.0M;

            // LinearityDeviation is the largest absolute deviation of any measured step, or zero
            // if none has one yet.
            if (Measurements.Any(m => m != null && m.TestWeight != null && m.DeviationAbs != null))
            {
                tempDev = Measurements.Where(m => m != null && m.TestWeight != null && m.DeviationAbs != null).Max(y => y.DeviationAbs.Gram);
            }

            LinearityDeviation = new Weight(tempDev, DeviationDecimal);

        }

        public override void Undo()
        {
            var measurement = (LinearityAbsoluteTestMeasurement)CurrentMeasurement;
            if (measurement == null)
            {
                return;
            }
            // Previous measurement to undo if current one does not have weights.
            if (measurement.StepState == EnumStepState.None && CurrentIndex > 0)
            {
                --CurrentIndex;
                measurement = (LinearityAbsoluteTestMeasurement)Measurements[CurrentIndex];
            }
            // Clears all measurement values.
            measurement.Undo();
            AdjustDeviation();
            WeightRange = measurement.TestLoadStepWeight;
        }

        protected override void SetNumberOfWeightSteps(Weight capacityWeight, Weight testWeight, Unit measurementUnit)
        {
            // Steps are capacity divided by test weight, truncated and capped at 10, and one more
            // measurement is created for zero load: 2200 g over 200 g gives 11, capped to 10, so
            // 11 measurements loaded 0 to 2000 g and numbered 1 to 11.
            var weightSteps = (int)(capacityWeight.Gram / testWeight.Gram);
            var loadWeight = 0.0M;
            const int MAX_STEPS = 10;
            if (weightSteps > MAX_STEPS)
            {
                weightSteps = MAX_STEPS;
            }
            Measurements.Clear();
            for (var i = 0; i <= weightSteps; ++i)
            {
                var newMeasurement = new LinearityAbsoluteTestMeasurement(i + 1, new Weight(loadWeight, testWeight.Decimals), measurementUnit);
                AddTestMeasurement(newMeasurement);
                loadWeight += testWeight.Gram;
            }
        }
    }
}
