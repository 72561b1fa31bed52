/*
 * Holds one entry of an adjustment step history: the adjustment state it records, that step's
 * outcome as an EnumStepState value, and when the entry was logged.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard
{
  public class ServiceSensitivityMeasurement : ObservableObject
  {
    public ServiceSensitivityMeasurement(StandardAdjustmentState stepName, EnumStepState stepState, DateTime timeStamp)
    {
      StepName = stepName;
      StepState = stepState;
      Timestamp = timeStamp;
    }

    public EnumStepState StepState { get; set; }

    /// <summary>
    /// Nullable, although the constructor always assigns a value; a caller can later set it to
    /// null.
    /// </summary>
    public DateTime? Timestamp { get; set; }

    public StandardAdjustmentState StepName { get; set; }

    public enum EnumStepState
    {
      None,
      InProgress,
      Done,
      Timeout,
      Canceled,
      Aborted,
      Failed
    }
  }
}
