/*
 * View model for the burette calibration activity that supplies a fixed step-by-step instruction
 * and the label for the proceed button. It forwards the activity's upcoming chapter list instead
 * of keeping its own copy, so bindings see the executable's collection.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteCalibration
{
    public class BuretteCalibrationActivityViewModel : WorkflowBaseActivityViewModel
    {
        private readonly BuretteCalibrationActivity _activity;

        public virtual Instruction Instruction
        {
            // A new Instruction object is built on every read, always with the same text.
            get { return new Instruction(WorkflowBaseText.PerformTasksStepByStep); }
        }

        public string ProceedLabel
        {
            get { return Text.Finish; }
        }

        public ObservableCollection<string> UpcomingChapters
        {
            get { return _activity.UpcomingChapters; }
        }

        public BuretteCalibrationActivityViewModel(BuretteCalibrationActivity activity)
            : base(activity)
        {
            _activity = activity;
        }
    }
}
