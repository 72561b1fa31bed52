/*
 * Holds the single ISO 8655 burette calibration workflow given at construction and exposes it
 * through the List property that overrides the base collection. The list starts empty and the
 * constructor adds exactly that one workflow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette
{
    public class BuretteISO8655CalibrationWorkflowCollection : AquariusBaseWorkflowCollection, IBuretteISO8655CalibrationWorkflowCollection
    {
        public override ObservableCollection<IAquariusBaseWorkflow> List
        {
            get { return _workflowList; }
        }
        private ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        public BuretteISO8655CalibrationWorkflowCollection(IBuretteISO8655CalibrationWorkflow buretteCalibrationWorkflow)
        {
            // Rejected here so the constructor never places a null workflow into the list.
            if (buretteCalibrationWorkflow == null)
            {
                throw new ArgumentNullException("buretteCalibrationWorkflow");
            }

            _workflowList.Add(buretteCalibrationWorkflow);
        }
    }
}
