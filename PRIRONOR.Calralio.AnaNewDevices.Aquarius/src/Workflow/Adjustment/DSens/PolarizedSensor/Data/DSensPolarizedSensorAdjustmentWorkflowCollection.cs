/*
 * Holds the single polarized sensor adjustment workflow for the DSens executable. A null workflow
 * throws ArgumentNullException before anything is added; otherwise List holds that workflow as its
 * only entry.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.Data
{
    public class DSensPolarizedSensorAdjustmentWorkflowCollection : AquariusBaseWorkflowCollection, IDSensPolarizedSensorAdjustmentWorkflowCollection, IAquariusBaseWorkflowCollection, IInitializable, IUniqueExtension
    {
        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        /// <summary>
        /// C# runs this field initializer before the base constructor, so List is non-null from the
        /// start of construction.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        public DSensPolarizedSensorAdjustmentWorkflowCollection(IDSensPolarizedSensorAdjustmentWorkflow workflow)
        {
            if (workflow == null)
                throw new ArgumentNullException("workflow");
            _workflowList.Add(workflow);
        }
    }
}
