/*
 * Builds one chapter holding a mandatory cleaning item and a mandatory inspection item, and gates
 * them so inspection starts only after cleaning has a result. Subclasses add more items to the
 * same chapter and override CanStartItem and CanFinish, then call back into these base versions.
 * Every item's Completed event goes to Activity_Completed, which raises change notices and this
 * workflow's own Completed event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Result = PRIRONOR.Calralio.ExecutorResult;
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public abstract class CleaningAndInspectionWorkflow : ObservableObject, ICleaningAndInspectionWorkflow
    {
        private readonly ActivityWorkflowItem _cleaningWorkflowItem;
        private readonly ActivityWorkflowItem _inspectionWorkflowItem;

        public string Name => Text.CleaningAndInspectionWorkflowTitle;

        /// <summary>
        /// Exposed so subclasses can gate their own items on the inspection result without reaching
        /// the private field.
        /// </summary>
        protected IWorkflowItem InspectionWorkflowItem
        {
            get { return _inspectionWorkflowItem; }
        }

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public CleaningAndInspectionWorkflow(IActivityFactory activityFactory)
        {
            // Chapter name is set from Name, so the chapter shows the same title as the workflow.
            var chapter = new Chapter {Name = Name};

            _cleaningWorkflowItem =
                new ActivityWorkflowItem(activityFactory, typeof(CleaningActivity), chapter, null)
                {
                    IsMandatory = true
                };
            _cleaningWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_cleaningWorkflowItem);

            _inspectionWorkflowItem =
                new ActivityWorkflowItem(activityFactory, typeof(InspectionActivity), chapter, null)
                {
                    IsMandatory = true
                };
            _inspectionWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_inspectionWorkflowItem);

            Chapters.Add(chapter);
        }

        /// <summary>
        /// Raised on every item completion, whatever the result, so listeners must read CanFinish
        /// themselves.
        /// </summary>
        protected void Activity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanFinish));
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        /// <summary>
        /// No setup is needed, so this returns an already finished task.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Both items must be Pass, Undefined or Abort; any other result on either one keeps the
        /// workflow open.
        /// </summary>
        public virtual bool CanFinish => (_cleaningWorkflowItem.Result == (Result.Pass) ||
                                         _cleaningWorkflowItem.Result == (Result.Undefined) ||
                                         _cleaningWorkflowItem.Result == (Result.Abort)) &&
                                         (_inspectionWorkflowItem.Result == (Result.Pass) ||
                                         _inspectionWorkflowItem.Result == (Result.Undefined) ||
                                         _inspectionWorkflowItem.Result == (Result.Abort));

        /// <summary>
        /// Returns true for cleaning at once; inspection needs a cleaning result first.
        /// </summary>
        public virtual bool CanStartItem(IWorkflowItem item)
        {
            if (item == _cleaningWorkflowItem)
            {
                //Cleaning may can run right from the start
                return true;
            }
            else if (item == _inspectionWorkflowItem)
            {
                //Inspection should only run after the cleaning was run
                return (_cleaningWorkflowItem.Result == (Result.Pass) ||
                        _cleaningWorkflowItem.Result == (Result.Abort) ||
                        _cleaningWorkflowItem.Result == (Result.Undefined));
            }
            else
            {
                // Items from another workflow are rejected, so subclasses must handle their own
                // items before calling this.
                throw new InvalidOperationException();
            }
        }

        public event EventHandler Completed;

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True if any item in any chapter has unsaved data; false when there are no chapters.
        /// </summary>
        public bool HasUnsavedData =>
            Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
    }
}
