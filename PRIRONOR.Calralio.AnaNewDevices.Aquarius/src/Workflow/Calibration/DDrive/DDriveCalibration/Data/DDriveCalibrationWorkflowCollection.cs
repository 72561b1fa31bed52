/*
 * Holds the d-drive calibration workflow as the only entry of an observable list exposed through
 * List.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration.Data {
    public class DDriveCalibrationWorkflowCollection : AquariusBaseWorkflowCollection, IDDriveCalibrationWorkflowCollection {


        /// <summary>
        /// List returns this same collection object, so changes made through List affect the
        /// collection itself.
        /// </summary>
        private ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();
        public override ObservableCollection<IAquariusBaseWorkflow> List { get { return _workflowList; } }

        public DDriveCalibrationWorkflowCollection(IDDriveCalibrationWorkflow calibrationWorkflow) {
            // Rejects a null workflow with ArgumentNullException, so the constructor never adds
            // null to the list.
            if (calibrationWorkflow == null) {
                throw new ArgumentNullException("calibrationWorkflow");
            }
            
            _workflowList.Add(calibrationWorkflow);
            
        }
    }
}
