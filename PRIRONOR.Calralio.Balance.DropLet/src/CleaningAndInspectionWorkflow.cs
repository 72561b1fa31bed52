/*
 * Builds a single-chapter checklist of three mandatory activities: cleaning, inspection and
 * function check. Each activity may start only after the previous one has passed. A result counts
 * as passed when it is Ok, OkWithNonConformance or NoLifeTest, and CanFinish needs all three
 * passed. Every item's Completed event refreshes the CanFinish and HasUnsavedData bindings and
 * re-raises this workflow's Completed. Listeners therefore hear about each finished item, not only
 * the last one.
 */
namespace PRIRONOR.Calralio.Balance.DropLet
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
    using PRIRONOR.Calralio.Workflow;
    using PRIRONOR.Calralio.Balance.DropLet;
    using PRIRONOR.Calralio.Balance.DropLet.Checklist;

    public class CleaningAndInspectionWorkflow : ObservableObject, ICleaningAndInspectionWorkflow
    {
        public CleaningAndInspectionWorkflow(
            IActivityFactory activityFactory)
        {
            // The chapter takes the workflow title as its name, and items appear in it in the
            // order they are added below.
            Chapter chapter = new Chapter { Name = this.Name };

            _cleaningWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(CleaningActivity), chapter);
            _cleaningWorkflowItem.IsMandatory = true;
            _cleaningWorkflowItem.Completed += _cleaningActivity_Completed;
            chapter.AddItem(_cleaningWorkflowItem);

            _inspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InspectionActivity), chapter);
            _inspectionWorkflowItem.IsMandatory = true;
            _inspectionWorkflowItem.Completed += _inspectionActivity_Completed;
            chapter.AddItem(_inspectionWorkflowItem);

            _functionTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(FunctionCheckActivity), chapter);
            _functionTestWorkflowItem.IsMandatory = true;
            _functionTestWorkflowItem.Completed += _functionTestWorkflowItem_Completed;
            chapter.AddItem(_functionTestWorkflowItem);
            
            Chapters.Add(chapter);
        }

        public event EventHandler Completed;

        public string Name { get { return Text.CleaningAndInspectionWorkflowTitle; } }

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        private readonly ActivityWorkflowItem _cleaningWorkflowItem;

        private readonly ActivityWorkflowItem _inspectionWorkflowItem;

        private readonly ActivityWorkflowItem _functionTestWorkflowItem;

        /// <summary>
        /// The three completion handlers are identical. An item finishing with any result triggers
        /// the refresh; whether the workflow may finish is left to CanFinish.
        /// </summary>
        private void _cleaningActivity_Completed(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("CanFinish");
            this.RaisePropertyChanged("HasUnsavedData");
            this.RaiseCompleted();
        }

        private void _inspectionActivity_Completed(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("CanFinish");
            this.RaisePropertyChanged("HasUnsavedData");
            this.RaiseCompleted();
        }

        private void _functionTestWorkflowItem_Completed(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("CanFinish");
            this.RaisePropertyChanged("HasUnsavedData");
            this.RaiseCompleted();
        }

        /// <summary>
        /// Nothing to load, so an already completed task is returned.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        public bool CanFinish
        {
            get
            {
                // Evaluated afresh on every read from the items' current results; any result
                // outside the three passing ones on any item makes it false.
                if ((this._cleaningWorkflowItem.Result == ExecutorResult.Ok
                    || this._cleaningWorkflowItem.Result == ExecutorResult.OkWithNonConformance
                    || this._cleaningWorkflowItem.Result == ExecutorResult.NoLifeTest) 
                    &&
                    (this._inspectionWorkflowItem.Result == ExecutorResult.Ok
                    || this._inspectionWorkflowItem.Result == ExecutorResult.OkWithNonConformance
                    || this._inspectionWorkflowItem.Result == ExecutorResult.NoLifeTest) 
                    &&
                    (this._functionTestWorkflowItem.Result == ExecutorResult.Ok
                    || this._functionTestWorkflowItem.Result == ExecutorResult.OkWithNonConformance
                    || this._functionTestWorkflowItem.Result == ExecutorResult.NoLifeTest))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool CanStartItem(IWorkflowItem item)
        {
            // Items are matched by reference against the three fields. The function check depends
            // only on inspection's result, and cleaning can always start, so it can be run again.
            if (item == this._cleaningWorkflowItem)
            {
                return true;
            }
            else if (item == this._inspectionWorkflowItem)
            {
                return (this._cleaningWorkflowItem.Result == ExecutorResult.Ok
                    || this._cleaningWorkflowItem.Result == ExecutorResult.OkWithNonConformance
                    || this._cleaningWorkflowItem.Result == ExecutorResult.NoLifeTest);
            }
            else if (item == this._functionTestWorkflowItem)
            {
                return (this._inspectionWorkflowItem.Result == ExecutorResult.Ok
                    || this._inspectionWorkflowItem.Result == ExecutorResult.OkWithNonConformance
                    || this._inspectionWorkflowItem.Result == ExecutorResult.NoLifeTest);
            }
            else
            {
                // An item that does not belong to this workflow is rejected.
                throw new InvalidOperationException();
            }
        }

        private void RaiseCompleted()
        {
            // Copies the delegate so that a handler removed between the null check and the call
            // cannot cause a null reference.
            var handler = Completed;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public bool HasUnsavedData
        {
            get
            {
                // True when any item in any chapter reports unsaved data; with the single chapter
                // built above, that means any of the three activities.
                return this.Chapters.Any(
                    chapter => chapter.Items.Any(item => item.HasUnsavedData));
            }
        }
    }
}
