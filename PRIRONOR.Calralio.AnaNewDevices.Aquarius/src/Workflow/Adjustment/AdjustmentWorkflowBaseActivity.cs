/*
 * Activity base for adjustment steps that keeps its executable, so UpcomingChapters reads through
 * to the executable's UpcomingChapters on every access.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment
{
    public abstract class AdjustmentWorkflowBaseActivity : WorkflowExecutableActivity
    {
        private readonly AquariusReportBaseExecutable _executable;

        public ObservableCollection<string> UpcomingChapters => _executable.UpcomingChapters;

        public AdjustmentWorkflowBaseActivity(AquariusReportBaseExecutable executable)
          : base( executable)
        {
            _executable = executable;
        }
    }
}
