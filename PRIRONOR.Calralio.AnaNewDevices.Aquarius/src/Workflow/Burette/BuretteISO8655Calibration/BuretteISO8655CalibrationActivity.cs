/*
 * Exposes a BuretteISO8655CalibrationExecutable as a workflow activity and forwards that
 * executable's upcoming chapter names to bindings, reading them from the executable on each
 * access.
 */
using PRIRONOR.Calralio.Activity;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteISO8655Calibration
{
    using PRIRONOR.Calralio.Workflow;

    public class BuretteISO8655CalibrationActivity : WorkflowExecutableActivity
    {
        /// <summary>
        /// The same instance passed to the base constructor, typed as the report base to reach
        /// UpcomingChapters.
        /// </summary>
        private readonly WorkflowBase.Report.ReportBaseExecutable _executable;

        public ObservableCollection<string> UpcomingChapters
        {
            get { return _executable.UpcomingChapters; }
        }

        public BuretteISO8655CalibrationActivity(BuretteISO8655CalibrationExecutable executable)
            : base(executable)
        {
            _executable = executable;
        }
    }
}
