/*
 * View model for the ISO 8655 burette calibration activity that supplies a fixed step-by-step
 * instruction and the finish label for the proceed button. Upcoming chapters are read through the
 * activity on each access, so the view shows the executable's live collection.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteISO8655Calibration
{
    public class BuretteISO8655CalibrationActivityViewModel : WorkflowBaseActivityViewModel
    {
        private readonly BuretteISO8655CalibrationActivity _activity;

        public virtual Instruction Instruction
        {
            // Builds a fresh Instruction on every read, always with the same text.
            get { return new Instruction(WorkflowBaseText.PerformTasksStepByStep); }
        }

        public string ProceedLabel
        {
            get { return Text.Finish; }
        }

        public ObservableCollection<string> UpcomingChapters
        {
            // Returns the executable's collection itself, not a snapshot.
            get { return _activity.UpcomingChapters; }
        }

        public BuretteISO8655CalibrationActivityViewModel(BuretteISO8655CalibrationActivity activity)
            : base(activity)
        {
            _activity = activity;
        }

    }
}
