/*
 * Records one external sensitivity measurement step: a reference weight plus the empty-pan and
 * test-weight samples, with difference and deviation derived from the sample readings once both
 * exist. Only code in the same assembly can set the samples, and setting the test-weight sample
 * also updates the timestamp.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
  public class ExternalSensitivityMeasurement : SensitivityMeasurement
  {
    /// <summary>
    /// Set only by the four-argument constructor, so it stays null when the shorter constructor is
    /// used.
    /// </summary>
    public Weight ReferenceWeight;

    public IWeightSample EmptyPanWeighing { get; private set; }

    public IWeightSample TestWeightWeighing { get; private set; }

    public ExternalSensitivityMeasurement(SensitivityAdjustmentState stepName, EnumStepState stepState, DateTime timeStamp)
      : base(stepName, stepState, timeStamp)
    {
    }

    public ExternalSensitivityMeasurement(SensitivityAdjustmentState stepName, EnumStepState stepState, DateTime timeStamp, Weight refWeight)
      : base(stepName, stepState, timeStamp)
    {
      ReferenceWeight = refWeight;
    }

    public Weight Difference
    {
      get
      {
        if (TestWeightWeighing != null && EmptyPanWeighing != null)
        {
          return (TestWeightWeighing.Reading - EmptyPanWeighing.Reading);
        }
        return null;
      }
    }

    /// <summary>
    /// The deviation is the reference weight minus the difference. For example, a reference of 100
    /// g, an empty-pan reading of 0.002 g and a test reading of 99.998 g give a difference of
    /// 99.996 g and a deviation of 0.004 g.
    /// </summary>
    public Weight Deviation
    {
      get
      {
        if (TestWeightWeighing != null && EmptyPanWeighing != null)
        {
          return ReferenceWeight - Difference;
        }
        return null;
      }
    }

    public bool IsFinished
    {
      get { return (EmptyPanWeighing != null && TestWeightWeighing != null); }
    }
    internal void SetEmptyPanWeighing(IWeightSample emptyPanWeighing)
    {
      EmptyPanWeighing = emptyPanWeighing;
      RaisePropertyChanged("EmptyPanWeighing");
    }

    /// <summary>
    /// A non-null sample stamps the local current time, and a null sample clears the timestamp.
    /// Both change notifications are raised either way.
    /// </summary>
    internal void SetTestWeightWeighing(IWeightSample testWeightWeighing)
    {
      TestWeightWeighing = testWeightWeighing;
      Timestamp = testWeightWeighing != null ? (DateTime?)DateTime.Now : null;
      RaisePropertyChanged("TestWeightWeighing");
      RaisePropertyChanged("Timestamp");
    }
  }
}
