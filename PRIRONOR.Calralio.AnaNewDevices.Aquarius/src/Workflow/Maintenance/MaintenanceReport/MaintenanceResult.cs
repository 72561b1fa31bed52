using System.Collections.Generic;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport
{
  /// <summary>
  ///   This class will comprise information about the results of the maintenance report.
  /// </summary>
  public class MaintenanceResult
  {
    #region Properties

    /// <summary>
    /// Results keyed by item, as passed to the factory overload that rebuilds a chapter from
    /// finished results.
    /// </summary>
    public Dictionary<object, ExecutorResult> List { get; set; }
    public int DefineNextStepCount { get; set; }

    #endregion
  }
}
