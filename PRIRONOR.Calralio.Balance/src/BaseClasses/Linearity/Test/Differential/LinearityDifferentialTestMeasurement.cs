/*
 * Holds one step of a differential linearity test: the preload step weight planned for it, the
 * preload reading and the test reading. Recording a preload moves the step from None to
 * InProgress, and recording the test weight moves it to Done. Undo steps back one stage at a time.
 */
using System;

using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential
{
    public class LinearityDifferentialTestMeasurement : LinearityBaseTestMeasurement
    {

        Weight _preloadWeight;

        public Weight PreLoadStepWeight { get;set;}

        public Weight PreLoadWeight
        {
            get { return _preloadWeight; }
            private set { _preloadWeight = value; RaisePropertyChanged(nameof(PreLoadWeight)); }
        }

        internal LinearityDifferentialTestMeasurement(int number, Weight preLoadStepWeight, Unit measurementUnit) : base (number, measurementUnit)
        {
            PreLoadStepWeight = preLoadStepWeight;
        }

        internal void SetPreLoadWeightSample(Weight preLoadWeight)
        {
            PreLoadWeight = preLoadWeight;
            // A preload starts the step, so the test weight is read next; a null preload returns the
            // step untouched, as undo expects.
            StepState = preLoadWeight != null ? EnumStepState.InProgress : EnumStepState.None;
        }
        /// <summary>
        /// Clearing the test weight leaves the step InProgress because the preload is still
        /// recorded; the Timestamp change is raised after either branch.
        /// </summary>
        internal override void SetTestWeightSample(Weight testWeight) 
        {
            TestWeight = testWeight;
            if (testWeight == null)
            {
                Timestamp = null;
                StepState = EnumStepState.InProgress;
            }
            else
            {
                Timestamp = DateTime.Now;
                StepState = EnumStepState.Done;
            }
            RaisePropertyChanged(nameof(Timestamp));
        }

        /// <summary>
        /// Adjust the difference of the TesWeight and the linearity difference mean. 
        /// </summary>
        /// <param name="mean"></param>
        internal override void SetMeanCorrectedDifference(decimal mean)
        {
            // A 200.03 g reading with a 200.01 g mean gives 0.02 g; with no test weight, the mean
            // itself is stored.
            MeanCorrectedDifference = TestWeight != null ? TestWeight.Gram - mean : mean;
        }
      
        /// <summary>
        /// Removes the latest sample first: the test weight if present, otherwise the preload. With
        /// neither recorded, nothing changes.
        /// </summary>
        internal override void Undo()
        {
            if (TestWeight != null)
                SetTestWeightSample(null);
            else if(PreLoadWeight != null)
                SetPreLoadWeightSample(null);
        }
    }
}
