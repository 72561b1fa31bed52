/*
 * Base class for single-module functional test activities that exposes the upcoming chapter names
 * of its report executable. The property reads through to the executable on every access, so it
 * always returns that executable's current collection.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    public abstract class SingleModuleFunctionalTestBaseActivity : WorkflowExecutableActivity
    {
        private readonly AquariusReportBaseExecutable _executable;

        public ObservableCollection<string> UpcomingChapters
        {
            get { return _executable.UpcomingChapters; }
        }

        public SingleModuleFunctionalTestBaseActivity(AquariusReportBaseExecutable executable)
            : base(executable)
        {
            _executable = executable;
        }
    }
}
