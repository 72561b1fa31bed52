/*
 * Collection holding just the generator interface adjustment workflow, exposed as the observable
 * List that AquariusBaseWorkflowCollection asks for. It is filled once, in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment.Data
{
  public class GeneratorInterfaceAdjustmentWorkflowCollection : AquariusBaseWorkflowCollection, IGeneratorInterfaceAdjustmentWorkflowCollection
  {
    /// <summary>
    /// Readonly, so List always returns this one instance, though callers can still add or remove
    /// entries through it.
    /// </summary>
    private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

    public override ObservableCollection<IAquariusBaseWorkflow> List
    {
      get { return _workflowList; }
    }

    public GeneratorInterfaceAdjustmentWorkflowCollection(IGeneratorInterfaceAdjustmentWorkflow workflow)
    {
      // Rejecting null here keeps a null entry out of the list.
      if (workflow == null)
      {
        throw new ArgumentNullException("workflow");
      }

      _workflowList.Add(workflow);
    }
  }
}
