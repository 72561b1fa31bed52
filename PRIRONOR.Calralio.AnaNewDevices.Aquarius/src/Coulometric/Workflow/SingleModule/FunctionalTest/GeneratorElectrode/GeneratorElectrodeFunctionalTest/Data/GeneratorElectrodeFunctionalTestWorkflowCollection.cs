/*
 * Presents the generator electrode functional test workflow to AquariusBaseWorkflowCollection as a
 * one-item observable list. The constructor rejects a null workflow and adds the injected one. The
 * list is created with the instance and the field is never reassigned, so bindings to List keep
 * seeing the same collection.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest.Data
{ 
    public class GeneratorElectrodeFunctionalTestWorkflowCollection : AquariusBaseWorkflowCollection, IGeneratorElectrodeFunctionalTestWorkflowCollection
    {
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList =
            new ObservableCollection<IAquariusBaseWorkflow>();

        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        public GeneratorElectrodeFunctionalTestWorkflowCollection(IGeneratorElectrodeFunctionalTestWorkflow workflow)
        {
            if (workflow == null)
            {
                throw new ArgumentNullException("workflow");
            }
            _workflowList.Add(workflow);
        }
    };
}
