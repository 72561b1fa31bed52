/*
 * Generator interface calibration workflow built on SingleModuleFunctionalTestBaseWorkflow. It
 * supplies a localized name and hands its test chapter factory to that base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration.Data
{
  public class GeneratorInterfaceCalibrationWorkflow : SingleModuleFunctionalTestBaseWorkflow, IGeneratorInterfaceCalibrationWorkflow
  {
    /// <summary>
    /// Same text as the calibration chapter name; the executable's Name uses a different resource,
    /// CalibrateGeneratorInterface.
    /// </summary>
    public override string Name
    {
      get { return AquariusText.CalibrateGeneratorInterfaceTitle; }
    }

    public GeneratorInterfaceCalibrationWorkflow(IGeneratorInterfaceCalibrationTestChapterFactory testChapterFactory)
      : base(testChapterFactory)
    {
    }
  }
}
