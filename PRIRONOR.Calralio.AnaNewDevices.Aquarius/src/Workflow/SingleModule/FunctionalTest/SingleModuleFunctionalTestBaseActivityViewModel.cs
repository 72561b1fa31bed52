/*
 * Base view model for single-module functional test activities. It gives views a step-by-step
 * instruction, a Finish label for the proceed action and the activity's upcoming chapters.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    public abstract class SingleModuleFunctionalTestBaseActivityViewModel : WorkflowBaseActivityViewModel
    {
        private readonly SingleModuleFunctionalTestBaseActivity _activity;

        /// <summary>
        /// Virtual, so derived view models can supply other text; each read builds a new
        /// Instruction object.
        /// </summary>
        public virtual Instruction Instruction
        {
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

        public SingleModuleFunctionalTestBaseActivityViewModel(SingleModuleFunctionalTestBaseActivity activity)
            : base(activity)
        {
            _activity = activity;
        }
    }
}
