/*
 * Shared MEF part that holds the DPump set-counters workflow list. The importing constructor
 * throws ArgumentNullException for a null workflow and otherwise adds it, so the list starts with
 * exactly one entry. List returns the same ObservableCollection instance on every read, so changes
 * made through it reach every holder of this shared part and raise change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.Data
{
    public interface IDPumpSetCountersWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }

    [Export(typeof(IAquariusBaseWorkflowCollection))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DPumpSetCountersWorkflowCollection : AquariusBaseWorkflowCollection, IDPumpSetCountersWorkflowCollection
    {
        #region Fields

        /// <summary>
        /// Only the reference is readonly; the contents can still change.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();
        #endregion

        #region Properties

        public override ObservableCollection<IAquariusBaseWorkflow> List
        {
            get { return _workflowList; }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
        public DPumpSetCountersWorkflowCollection(IDPumpSetCountersWorkflow workflow)
        {
            if (workflow == null)
            {
                throw new ArgumentNullException("workflow");
            }

            _workflowList.Add(workflow);
        }

        #endregion

    }
}
