using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Workflow;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Cleaning;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.InspectionCleaningAndParts
{
    /// <summary>
    /// Represents the Inspection, Cleaning and Parts sub-workflow.
    /// </summary>
    public class InspectionCleaningAndPartsWorkflow : ObservableObject, IInspectionCleaningAndPartsWorkflow
    {
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Maps each activity kind to its activity type, and InitializeAsync(result) rebuilds the
        /// chapter from these entries. Reset statistics is added only when the constructor offers
        /// it.
        /// </summary>
        private readonly Dictionary<DrabeBexActivity, Type> _activeList;
         
        private readonly ActivityWorkflowItem _visualInspectionWorkflowItem;
        private readonly ActivityWorkflowItem _cleaningWorkflowItem;
        private readonly ActivityWorkflowItem _wearAndSparePartsWorkflowItem;
        private readonly ActivityWorkflowItem _resetCountersWorkflowItem;

        private bool _canFinish;

        /// <summary>
        /// The workflow is complete.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// The long description for the sub-workflow.
        /// </summary>
        public string Name => DrabeBexText.InspectionCleaningAndPartsTitle;

        /// <summary>
        /// The individual chapters to complete in the sub-workflow.
        /// </summary>
        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        /// <summary>
        /// Sets up the sub-workflow.
        /// </summary>
        /// <param name="activityFactory">The interface to create workflow items.</param>
        /// <param name="core">The interface to access the core object.</param>
        public InspectionCleaningAndPartsWorkflow(IActivityFactory activityFactory, ICore core)
        {
            _activityFactory = activityFactory;
            _activeList = new Dictionary<DrabeBexActivity, Type>
            {
                {DrabeBexActivity.VisualChecks, typeof(VisualInspectionActivity) },
                {DrabeBexActivity.Cleaning, typeof(CleaningActivity) },
                {DrabeBexActivity.ReplacedParts, typeof(WearAndSparePartsActivity) }
            };

            // Used only to decide whether reset statistics is offered on this device.
            var exclusionList = core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

            var chapter = new DrabeBexChapter { Name = Name };

            // Visual inspection and cleaning are mandatory; parts and counter reset are optional.
            _visualInspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(VisualInspectionActivity), chapter)
            {
                IsMandatory = true
            };
            chapter.AddItem(_visualInspectionWorkflowItem);

            _cleaningWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(CleaningActivity), chapter)
            {
                IsMandatory = true
            };
            // Only cleaning is watched. Finishing it completes the whole sub-workflow, whether or
            // not parts or counter reset were done.
            _cleaningWorkflowItem.Completed += CleaningActivityCompleted;
            chapter.AddItem(_cleaningWorkflowItem);

            _wearAndSparePartsWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(WearAndSparePartsActivity), chapter);
            chapter.AddItem(_wearAndSparePartsWorkflowItem);

            // Reset statistics is offered only when its title is absent from the exclusion list;
            // otherwise _resetCountersWorkflowItem stays null.
            if(exclusionList.Find(x => x.Equals(DrabeBexText.ResetStatisticsTitle)) != DrabeBexText.ResetStatisticsTitle)
            { 
                _resetCountersWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ResetPxStatisticsActivity), chapter);
                chapter.AddItem(_resetCountersWorkflowItem);
                _activeList.Add(DrabeBexActivity.ResetStatistics, typeof(ResetPxStatisticsActivity));
            }
            Chapters.Add(chapter);
        }

        private void CleaningActivityCompleted(object sender, EventArgs e)
        {
            // LeftUnfinished counts as finished. This handler stays attached, so Completed can
            // fire again; the maintenance executable stops listening after the first time.
            if (_cleaningWorkflowItem.Result == ExecutorResult.Completed || _cleaningWorkflowItem.Result == ExecutorResult.LeftUnfinished)
            {
                CanFinish = true;
                // HasUnsavedData casts every item to IDataProducer, so each item must implement
                // it, or reading the property throws InvalidCastException.
                RaisePropertyChanged(nameof(HasUnsavedData));
                RaiseCompleted();
            }
        }

        /// <summary>
        /// Starts the default initialization procedure.
        /// </summary>
        /// <returns>The asynchronous item to initialize the sub-workflow.</returns>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Starts the initialization procedure for this sub-workflow.
        /// </summary>
        /// <param name="result">The previous results to be reloaded into the workflow.</param>
        /// <returns>The asynchronous item to initialize the sub-workflow.</returns>
        public Task InitializeAsync(Dictionary<object, ExecutorResult> result)
        {
            // Without stored results, the chapter built in the constructor is kept.
            if (result == null)
            {
                return InitializeAsync();
            }

            var chapter = new DrabeBexChapter
            {
                IsFilteredList = false,
                Name = Name
            };

            foreach (var item in _activeList)
            {
                // Reloaded items are all optional and start from their stored result; an activity
                // without an entry shows as NotOpened.
                chapter.AddItem(GetWorkflowItem(item.Value, chapter, false, result.ContainsKey(item.Key) ? result[item.Key] : ExecutorResult.NotOpened));
            }

            // The constructor chapter is replaced, leaving exactly one chapter.
            Chapters.Clear();
            Chapters.Add(chapter);

            return Task.FromResult(0);
        }

        private IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            return new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult) { IsMandatory = isMandatory };
        }

        /// <summary>
        /// Gets or sets whether the sub-workflow is complete.
        /// </summary>
        public bool CanFinish
        {
            get => _canFinish;
            set
            {
                // Notifies only on an actual change.
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets whether a visible workflow item can be started normally.
        /// </summary>
        /// <param name="item">The workflow item to investigate.</param>
        /// <returns>Whether the workflow item can be started normally.</returns>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _visualInspectionWorkflowItem)
            {
                return true;
            }
            if (item == _cleaningWorkflowItem)
            {
                // Cleaning opens once visual inspection has any finished result, including pending
                // send and left unfinished.
                return _visualInspectionWorkflowItem.Result == ExecutorResult.Completed ||
                    _visualInspectionWorkflowItem.Result == ExecutorResult.PendingSendReport ||
                    _visualInspectionWorkflowItem.Result == ExecutorResult.LeftUnfinished;
            }
            if (item == _wearAndSparePartsWorkflowItem)
            {
                // Parts and counter reset both wait for cleaning, which accepts only completed or
                // left unfinished.
                return _cleaningWorkflowItem.Result == ExecutorResult.Completed ||
                    _cleaningWorkflowItem.Result == ExecutorResult.LeftUnfinished;
            }
            if(item == _resetCountersWorkflowItem)
            {
                return _cleaningWorkflowItem.Result == ExecutorResult.Completed ||
                    _cleaningWorkflowItem.Result == ExecutorResult.LeftUnfinished;
            }

            // The items InitializeAsync(result) rebuilt from stored results can be started; any
            // other item is rejected.
            if (Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                return true;
            }
            throw new InvalidOperationException();
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// True if any chapter in this workflow has unsaved data
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => ((IDataProducer)item).HasUnsavedData));
    }
}
