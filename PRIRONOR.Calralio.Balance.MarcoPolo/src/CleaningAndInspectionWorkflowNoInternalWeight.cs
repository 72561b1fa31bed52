/*
 * Builds the same ordered checklist as the variant with the weight test, but with only cleaning,
 * inspection and function test in one chapter, all mandatory. CanStartItem lets an item start once
 * the item before it has a Success, Skipped or Cancelled result, and CanFinish requires such a
 * result from all three. Each item's completion refreshes the bindable properties before raising
 * Completed on the workflow.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.FunctionTest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class CleaningAndInspectionWorkflowNoInternalWeight : ObservableObject, ICleaningAndInspectionWorkflow
    {
        /// <summary>
        /// Kept for identity checks in CanStartItem and for reading results in CanFinish.
        /// </summary>
        private readonly ActivityWorkflowItem _cleaningWorkflowItem;

        private readonly ActivityWorkflowItem _inspectionWorkflowItem;
        private readonly ActivityWorkflowItem _functionTestWorkflowItem;

        /// <summary>
        /// Fires after each item completes, so listeners should check CanFinish to learn whether
        /// the whole list is done.
        /// </summary>
        public event EventHandler Completed;

        public string Name => Text.CleaningAndInspectionWorkflowTitle;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        /// <summary>
        /// Unlike the weight-test variant, this needs no balance information, because every item is
        /// mandatory.
        /// </summary>
        public CleaningAndInspectionWorkflowNoInternalWeight(IActivityFactory activityFactory)
        {
            var mainChapter = new Chapter
            {
                Name = Name
            };

            // The order of AddItem calls matches the order that CanStartItem enforces.
            _cleaningWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(CleaningActivity), mainChapter) { IsMandatory = true };
            _cleaningWorkflowItem.Completed += _cleaningActivity_Completed;
            mainChapter.AddItem(_cleaningWorkflowItem);

            _inspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InspectionActivity), mainChapter) { IsMandatory = true };
            _inspectionWorkflowItem.Completed += _inspectionActivity_Completed;
            mainChapter.AddItem(_inspectionWorkflowItem);

            _functionTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(FunctionTestActivity), mainChapter) { IsMandatory = true };
            _functionTestWorkflowItem.Completed += _functionTestWorkflowItem_Completed;
            mainChapter.AddItem(_functionTestWorkflowItem);

            Chapters.Add(mainChapter);
        }

        /// <summary>
        /// Each completion handler notifies CanFinish and HasUnsavedData first, so listeners to
        /// Completed read updated values.
        /// </summary>
        private void _cleaningActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanFinish));
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        private void _inspectionActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanFinish));
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        private void _functionTestWorkflowItem_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanFinish));
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        /// <summary>
        /// No setup is needed, so the returned task is already complete.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        public bool CanFinish
        {
            get
            {
                // Example: cleaning Success, inspection Cancelled and function test Skipped gives
                // true; if the function test has any other result, this is false.
                return (_cleaningWorkflowItem.Result == ExecutorResult.Success ||
                        _cleaningWorkflowItem.Result == ExecutorResult.Skipped ||
                        _cleaningWorkflowItem.Result == ExecutorResult.Cancelled)
                    && (_inspectionWorkflowItem.Result == ExecutorResult.Success ||
                        _inspectionWorkflowItem.Result == ExecutorResult.Skipped ||
                        _inspectionWorkflowItem.Result == ExecutorResult.Cancelled)
                    && (_functionTestWorkflowItem.Result == ExecutorResult.Success ||
                        _functionTestWorkflowItem.Result == ExecutorResult.Skipped ||
                        _functionTestWorkflowItem.Result == ExecutorResult.Cancelled);
            }
        }

        /// <summary>
        /// Cleaning can always start; each later item looks only at the result of the one directly
        /// before it.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (ReferenceEquals(item, _cleaningWorkflowItem))
            {
                return true;
            }

            if (ReferenceEquals(item, _inspectionWorkflowItem))
            {
                return _cleaningWorkflowItem.Result == ExecutorResult.Success
                       || _cleaningWorkflowItem.Result == ExecutorResult.Skipped
                       || _cleaningWorkflowItem.Result == ExecutorResult.Cancelled;
            }

            if (ReferenceEquals(item, _functionTestWorkflowItem))
            {
                return _inspectionWorkflowItem.Result == ExecutorResult.Success
                       || _inspectionWorkflowItem.Result == ExecutorResult.Skipped
                       || _inspectionWorkflowItem.Result == ExecutorResult.Cancelled;
            }

            // Items from another workflow or another instance of this one are rejected.
            throw new InvalidOperationException();
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public bool HasUnsavedData
        {
            get
            {
                // Scans every item of every chapter and stops at the first one with unsaved data.
                return Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
            }
        }
    }
}
