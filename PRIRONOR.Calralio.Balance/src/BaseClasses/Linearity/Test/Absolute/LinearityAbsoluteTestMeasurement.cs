/*
 * Holds one step of an absolute linearity test: the nominal load for the step, a Difference that
 * raises change notification, and the recorded sample with its time and step state.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute
{
  public class LinearityAbsoluteTestMeasurement : LinearityBaseTestMeasurement
  {
    private Weight _difference;

    public Weight TestLoadStepWeight { get; set; }
    public Weight Difference
    {
      get => _difference;
      set
      {
        _difference = value;
        RaisePropertyChanged("Difference");
      }
    }

    internal LinearityAbsoluteTestMeasurement(int number, Weight testLoadStepWeight, Unit measurementUnit) :
      base(number, measurementUnit)
    {
      TestLoadStepWeight = testLoadStepWeight;
    }

    /// <summary>
    /// A null sample clears the timestamp and sets the step state to None, while a non-null sample
    /// stamps local time and marks the step Done. The Timestamp notification is raised in both
    /// cases.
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

    internal override void SetMeanCorrectedDifference(decimal mean)
    {
      // Subtracts the mean from the difference in grams, so a 0.3 g difference with a 0.1 mean
      // gives 0.2; with no Difference, the mean itself is stored.
      MeanCorrectedDifference = Difference != null ? Difference.Gram - mean : mean;
    }
  }
}
