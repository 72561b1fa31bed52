/*
 * Wraps a BuretteCalibrationExecutable as a workflow activity and passes through that executable's
 * list of upcoming chapter names, so views bound to the activity can show what follows.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteCalibration
{
    public class BuretteCalibrationActivity : WorkflowExecutableActivity
    {
        /// <summary>
        /// Holds the same instance given to the base constructor, typed as the report base only to
        /// read UpcomingChapters.
        /// </summary>
        private readonly ReportBaseExecutable _executable;

        public ObservableCollection<string> UpcomingChapters
        {
            get { return _executable.UpcomingChapters; }
        }

        public BuretteCalibrationActivity(BuretteCalibrationExecutable executable)
            : base(executable)
        {
            _executable = executable;
        }
    }
}
