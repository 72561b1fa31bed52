/*
 * A workflow activity for a balance maintenance: it passes the workflow to the base activity,
 * keeps the core and DSM service for subclasses, and shows the workflow's list of upcoming
 * chapters.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance
{
    /// <summary>
    /// The overview of a balance maintenance: the chapters with their steps and the chapters still to come.
    /// </summary>
    public class MaintenanceBaseActivity : WorkflowExecutableActivity
    {
        private readonly MaintenanceBaseExecutable _workflow;

        public MaintenanceBaseActivity(MaintenanceBaseExecutable workflow, ICore core, IDsmService dsmService)
            : base(workflow)
        {
            // A null workflow or core throws at once. The DSM service is stored without a check,
            // so subclasses have to allow for it being null.
            _workflow = workflow ?? throw new ArgumentNullException(nameof(workflow));
            Core = core ?? throw new ArgumentNullException(nameof(core));
            DsmService = dsmService;
        }

        public override string Name => Text.MaintenanceWorkflowTitle;

        protected ICore Core { get; }

        protected IDsmService DsmService { get; }

        /// <summary>
        /// This returns the workflow's own collection, not a copy, so changes the workflow makes to
        /// it reach any binding.
        /// </summary>
        public ObservableCollection<string> UpcomingChapters => _workflow.UpcomingChapters;
    }
}
