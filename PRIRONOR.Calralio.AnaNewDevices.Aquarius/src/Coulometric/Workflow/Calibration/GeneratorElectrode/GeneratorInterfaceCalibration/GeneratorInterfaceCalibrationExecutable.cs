/*
 * Runs the generator interface calibration. SingleModuleFunctionalTestBaseExecutable receives the
 * workflow collection, customer report file handler and record service, while this class supplies
 * the name and the activity. The activity is created once in the constructor with a reference back
 * to this executable, pairing the two for the executable's lifetime.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration
{
  public class GeneratorInterfaceCalibrationExecutable : SingleModuleFunctionalTestBaseExecutable
  {
    private readonly IActivity _activity;

    /// <summary>
    /// Uses CalibrateGeneratorInterface, not the CalibrateGeneratorInterfaceTitle text used by the
    /// workflow and chapter.
    /// </summary>
    public override string Name
    {
      get { return AquariusText.CalibrateGeneratorInterface; }
    }

    protected override IActivity WorkflowActivity
    {
      get { return _activity; }
    }

    public GeneratorInterfaceCalibrationExecutable(IGeneratorInterfaceCalibrationWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler,
                                                   IRecordService recordService) : base(workflowCollection, customerReportFileHandler, recordService)
    {
      // Assigned after the base constructor returns, so WorkflowActivity yields null until this
      // line has run.
      _activity = new GeneratorInterfaceCalibrationActivity(this);
    }
  }
}
