/*
 * Chooses the instruction shown during the Osmanthus maintenance report from the activity's
 * workflow state. After the as-found tests or in the as-left test, it says the results were
 * imported when matching certificate results exist, and asks for the tasks step by step.
 * Otherwise, and in every other state, it falls back to the base instruction. The constructor
 * subscribes to the activity's PropertyChanged, so a WorkflowState change re-raises Instruction
 * and bound views read it again.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.OsmanthusMaintenanceReport
{
    public class OsmanthusMaintenanceReportActivityViewModel : AnaNewDevicesMaintenanceReportBaseActivityViewModel
    {
        /// <summary>
        /// Kept as the derived type so WorkflowState and the two result flags can be read.
        /// </summary>
        private readonly OsmanthusMaintenanceReportActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.WorkflowState)
                {
                    case OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterAsFoundTests:

                        return _activity.HasAsFoundCertificateResults
                            ? new Instruction(
                                OsmanthusText.TestResultsImportedFromAsFound
                                , WorkflowBaseText.PerformTasksStepByStep
                                )
                            : base.Instruction;

                    case OsmanthusMaintenanceWorkflowState.AsLeftTest:

                         return _activity.HasAsLeftCertificateResults
                            ? new Instruction(
                                OsmanthusText.TestResultsImportedFromAsLeft
                                , WorkflowBaseText.PerformTasksStepByStep
                                )
                            : base.Instruction;

                    default:

                        return base.Instruction;
                }
            }
        }

        public OsmanthusMaintenanceReportActivityViewModel(OsmanthusMaintenanceReportActivity activity) : base(activity)
        {
            _activity = activity;
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored; only a WorkflowState change refreshes Instruction.
            if (e.PropertyName == nameof(OsmanthusMaintenanceReportActivity.WorkflowState))
            {
                RaisePropertyChanged(nameof(Instruction));
            }
        }
    }
}
