/*
 * Runs the generator interface adjustment. AdjustmentWorkflowBaseExecutable receives the workflow
 * collection, customer report file handler and record service, while this class supplies the name
 * and the activity. The activity is created once in the constructor with a reference back to this
 * executable, so each executable owns exactly one activity bound to it.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment
{
  public class GeneratorInterfaceAdjustmentExecutable : AdjustmentWorkflowBaseExecutable
  {
    /// <summary>
    /// Set once in the constructor and returned unchanged by WorkflowActivity.
    /// </summary>
    private readonly IActivity _activity;

    public override string Name
    {
      get { return AquariusText.GeneratorInterfaceTitle; }
    }
      
    protected override IActivity WorkflowActivity
    {
      get { return _activity; }
    }
      
    public GeneratorInterfaceAdjustmentExecutable(IGeneratorInterfaceAdjustmentWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler,
                                                  IRecordService recordService) : base(workflowCollection, customerReportFileHandler, recordService)
    {
      // This runs after the base constructor has returned, so WorkflowActivity yields null until
      // this assignment completes.
      _activity = new GeneratorInterfaceAdjustmentActivity(this);
    }
  }
}
