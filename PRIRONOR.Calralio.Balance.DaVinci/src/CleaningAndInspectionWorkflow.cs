/*
 * Builds one checklist chapter of activity items: cleaning, inspection, terminal test, an optional
 * door test and the internal weight test. It decides which item may start from the results of
 * earlier items, and whether the whole checklist may finish. Each item's Completed event raises
 * change notifications for CanFinish and HasUnsavedData and then re-raises this object's Completed
 * event, so an observer re-reads both after any step. The door test item exists only when a
 * subclass passes an activity type and no additional-info dictionary sets HasDoorKeys to false.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.DaVinci.TerminalTest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.InternalWeightTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    public class CleaningAndInspectionWorkflow : ObservableObject, ICleaningAndInspectionWorkflow, IUniqueExtension
    {
        /// <summary>
        /// Raised once per completed item, not only when the whole checklist is done.
        /// </summary>
        public event EventHandler Completed;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public string Name => Text.CleaningAndInspectionWorkflowTitle;

        /// <summary>
        /// Set once in the constructor; only _doorTestWorkflowItem may stay null, and every check
        /// against it handles that case.
        /// </summary>
        private readonly ActivityWorkflowItem _cleaningWorkflowItem;
        private readonly ActivityWorkflowItem _inspectionWorkflowItem;
        private readonly ActivityWorkflowItem _terminalTestWorkflowItem;
        private readonly ActivityWorkflowItem _doorTestWorkflowItem;
        private readonly ActivityWorkflowItem _internalWeightTestWorkflowItem;

        public CleaningAndInspectionWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo, ICore core)
            : this(activityFactory, balanceInfo, core, null)
        {
        }

        /// <summary>
        /// A null doorTestType means no door test step. The order of the AddItem calls is the order
        /// of the items in the chapter.
        /// </summary>
        protected CleaningAndInspectionWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo, ICore core, Type doorTestType)
        {
            Chapter chapter = new Chapter() { Name = Name };

            _cleaningWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(CleaningWithWeightChamberActivity), chapter) { IsMandatory = true };
            _cleaningWorkflowItem.Completed += _cleaningActivity_Completed;
            chapter.AddItem(_cleaningWorkflowItem);

            _inspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InspectionActivity), chapter) { IsMandatory = true };
            _inspectionWorkflowItem.Completed += _inspectionActivity_Completed;
            chapter.AddItem(_inspectionWorkflowItem);

            _terminalTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(TerminalTestActivity), chapter) { IsMandatory = false };
            _terminalTestWorkflowItem.Completed += _terminalTestActivity_Completed;
            chapter.AddItem(_terminalTestWorkflowItem);

            // If any one dictionary sets HasDoorKeys to the bool false, the door test is dropped.
            // A missing key, or a value that is not a bool, leaves it in place; a null or empty
            // collection skips the loop.
            var additionalInfoDictionaries = core.Context.AdditionalInfoDictionaries.GetAdditionalInfoDictionaries();
            if (additionalInfoDictionaries?.Count > 0)
            {
                foreach (var dict in additionalInfoDictionaries)
                {
                    // The TryGetValue result is ignored: on a miss, value is null, and the bool
                    // test below rejects it.
                    dict.TryGetValue("HasDoorKeys", out object value);
                    if ((value is bool) && (((bool)value) == false))
                    {
                        doorTestType = null;
                    }
                }
            }

            if (doorTestType != null)
            {
                _doorTestWorkflowItem = new ActivityWorkflowItem(activityFactory, doorTestType, chapter) { IsMandatory = true };
                _doorTestWorkflowItem.Completed += _doorTestActivity_Completed;
                chapter.AddItem(_doorTestWorkflowItem);
            }

            // Optional on approved models, so CanFinish then ignores this item's result.
            _internalWeightTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InternalWeightTestWithFallbackActivity), chapter) { IsMandatory = !balanceInfo.IsApprovedModel };
            _internalWeightTestWorkflowItem.Completed += _internalWeightTestActivity_Completed;
            chapter.AddItem(_internalWeightTestWorkflowItem);

            Chapters.Add(chapter);
        }

        /// <summary>
        /// All five handlers do the same thing: notify both computed properties, then forward
        /// completion.
        /// </summary>
        private void _cleaningActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanFinish");
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        private void _inspectionActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanFinish");
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        private void _terminalTestActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanFinish");
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        private void _doorTestActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanFinish");
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        private void _internalWeightTestActivity_Completed(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanFinish");
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        /// <summary>
        /// Needs no setup, since all items are built in the constructor; returns an already
        /// completed task.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// A result counts as done when it is Succeeded, DisabledByUser or Skipped. Cleaning and
        /// inspection must be done, and so must the door test if it exists. The internal weight
        /// test counts only when mandatory. The terminal test result is never consulted. Example:
        /// an approved model with cleaning Succeeded, inspection Skipped and no door item gives
        /// true, whatever the weight test result.
        /// </summary>
        public bool CanFinish
        {
            get
            {
                if ((_cleaningWorkflowItem.Result == ExecutorResult.Succeeded) || (_cleaningWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_cleaningWorkflowItem.Result == ExecutorResult.Skipped))
                {
                    if ((_inspectionWorkflowItem.Result == ExecutorResult.Succeeded) || (_inspectionWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_inspectionWorkflowItem.Result == ExecutorResult.Skipped))
                    {
                        if ((_doorTestWorkflowItem == null) || (_doorTestWorkflowItem.Result == ExecutorResult.Succeeded) || (_doorTestWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_doorTestWorkflowItem.Result == ExecutorResult.Skipped))
                        {
                            return (!_internalWeightTestWorkflowItem.IsMandatory) || (_internalWeightTestWorkflowItem.Result == ExecutorResult.Succeeded) || (_internalWeightTestWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_internalWeightTestWorkflowItem.Result == ExecutorResult.Skipped);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Enforces a chain: cleaning can always start, inspection waits for cleaning, the terminal
        /// and door tests wait for inspection. The internal weight test waits for the door test if
        /// it exists, otherwise for inspection. Items are matched by reference.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _cleaningWorkflowItem)
            {
                return true;
            }
            else if (item == _inspectionWorkflowItem)
            {
                return (_cleaningWorkflowItem.Result == ExecutorResult.Succeeded) || (_cleaningWorkflowItem.Result == ExecutorResult.Skipped) || (_cleaningWorkflowItem.Result == ExecutorResult.DisabledByUser);
            }
            else if (item == _terminalTestWorkflowItem)
            {
                return (_inspectionWorkflowItem.Result == ExecutorResult.Succeeded) || (_inspectionWorkflowItem.Result == ExecutorResult.Skipped) || (_inspectionWorkflowItem.Result == ExecutorResult.DisabledByUser);
            }
            else if (item == _doorTestWorkflowItem)
            {
                return (_inspectionWorkflowItem.Result == ExecutorResult.Succeeded) || (_inspectionWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_inspectionWorkflowItem.Result == ExecutorResult.Skipped);
            }
            else if (item == _internalWeightTestWorkflowItem)
            {
                if (_doorTestWorkflowItem != null)
                {
                    return (_doorTestWorkflowItem.Result == ExecutorResult.Succeeded) || (_doorTestWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_doorTestWorkflowItem.Result == ExecutorResult.Skipped);
                }
                else
                {
                    return (_inspectionWorkflowItem.Result == ExecutorResult.Succeeded) || (_inspectionWorkflowItem.Result == ExecutorResult.DisabledByUser) || (_inspectionWorkflowItem.Result == ExecutorResult.Skipped);
                }
            }
            else
            {
                // Any item that this instance did not create is rejected.
                throw new InvalidOperationException();
            }
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True if any item in any chapter reports unsaved data; with no items, Any returns false.
        /// </summary>
        public bool HasUnsavedData
        {
            get { return (Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData))); }
        }
    }
}
