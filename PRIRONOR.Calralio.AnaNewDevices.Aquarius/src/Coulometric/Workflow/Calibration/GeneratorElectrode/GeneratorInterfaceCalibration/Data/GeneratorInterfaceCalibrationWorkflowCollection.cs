/*
 * Collection holding just the generator interface calibration workflow. It is exposed as the
 * observable List that AquariusBaseWorkflowCollection asks for and is filled once in the
 * constructor.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration.Data
{
  public class GeneratorInterfaceCalibrationWorkflowCollection : AquariusBaseWorkflowCollection, IGeneratorInterfaceCalibrationWorkflowCollection
  {
    private ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

    public override ObservableCollection<IAquariusBaseWorkflow> List
    {
      get { return _workflowList; }
    }

    public GeneratorInterfaceCalibrationWorkflowCollection(IGeneratorInterfaceCalibrationWorkflow calibrationWorkflow)
    {
      // Rejecting null keeps a null entry out of the list that List hands to callers.
      if (calibrationWorkflow == null)
      {
        throw new ArgumentNullException("calibrationWorkflow");
      }
      _workflowList.Add(calibrationWorkflow);
    }
  }
}
