using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow
{
    /// <summary>
    /// The moisture analyzer's cleaning and inspection: one chapter with two mandatory items,
    /// cleaning, then the analyzer's own inspection; CanStartItem enforces that order.
    /// </summary>
    public class CleaningAndInspectionWorkflow : ObservableObject, ICleaningAndInspectionWorkflow
    {
        private readonly ActivityWorkflowItem _cleaningWorkflowItem;
        private readonly ActivityWorkflowItem _inspectionWorkflowItem;

        public event EventHandler Completed;

        public string Name => Text.CleaningAndInspectionWorkflowTitle;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public CleaningAndInspectionWorkflow(IActivityFactory activityFactory)
        {
            var chapter = new Chapter { Name = Name };

            _cleaningWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(CleaningActivity), chapter) { IsMandatory = true };
            _cleaningWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_cleaningWorkflowItem);

            _inspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InspectionActivity), chapter) { IsMandatory = true };
            _inspectionWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_inspectionWorkflowItem);

            Chapters.Add(chapter);
        }

        /// <summary>
        /// Every completion refreshes CanFinish and HasUnsavedData and raises Completed, so
        /// Completed fires after each item.
        /// </summary>
        private void Activity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanFinish));
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        /// <summary>
        /// Nothing to load, so an already completed task is returned.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Success, Skipped and Cancelled count as done; any other result blocks finishing.
        /// </summary>
        public bool CanFinish => IsDone(_cleaningWorkflowItem) && IsDone(_inspectionWorkflowItem);

        private static bool IsDone(ActivityWorkflowItem item)
        {
            return item.Result == ExecutorResult.Success || item.Result == ExecutorResult.Skipped || item.Result == ExecutorResult.Cancelled;
        }

        /// <summary>
        /// Cleaning can always start; the inspection only once the cleaning is Success, Skipped or
        /// Cancelled. An item that does not belong to this workflow throws InvalidOperationException.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _cleaningWorkflowItem)
            {
                return true;
            }

            if (item == _inspectionWorkflowItem)
            {
                return IsDone(_cleaningWorkflowItem);
            }

            throw new InvalidOperationException();
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
    }
}
