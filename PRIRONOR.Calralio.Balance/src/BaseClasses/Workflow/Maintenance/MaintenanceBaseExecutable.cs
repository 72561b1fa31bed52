/*
 * Drives a maintenance procedure as a chain of stages: a mandatory preparation activity, then the
 * as-found test, cleaning and inspection, as-left test and service data sub-workflows, an optional
 * create-record activity and a mandatory final-steps activity. Each stage's Completed handler
 * appends the next stage's chapters to Chapters and drops that stage's name from UpcomingChapters.
 * The same handler can undo that step when the finished stage reports it can no longer finish.
 * _activeSubWorkflows holds the sub-workflows whose items CanStartItem routes to them and whose
 * unsaved data HasUnsavedData checks. InitializeAsync must run first, since it is what subscribes
 * to the sub-workflow events, and CanFinish becomes true only once the final-steps item completes.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance
{
    public abstract class MaintenanceBaseExecutable : WorkflowExecutable
    {
        /// <summary>
        /// Mandatory preparation item that heads the first chapter; completing it opens the
        /// as-found test stage, and its unsaved data always counts in HasUnsavedData.
        /// </summary>
        private readonly ActivityWorkflowItem _preparationItem;
        /// <summary>
        /// Stays null until service data completes with _hasCreateRecordActivity set; the
        /// null-conditional checks in the handlers and in CanStartItem rely on that.
        /// </summary>
        protected ActivityWorkflowItem _createCustomerReportItem;
        private readonly IWorkflow _asFoundTestWorkflow;
        protected readonly ICleaningAndInspectionWorkflow _cleaningAndInspectionWorkflow;
        protected readonly IAsLeftTestBaseWorkflow _asLeftTestWorkflow;
        protected readonly IServiceDataWorkflow _serviceDataWorkflow;
        /// <summary>
        /// Created together with the final-steps chapter once service data completes; before then
        /// it is null.
        /// </summary>
        protected ActivityWorkflowItem _finalStepsItem;
        protected readonly IActivityFactory _activityFactory;
        /// <summary>
        /// Decides whether a create-record name is queued in UpcomingChapters and whether a report
        /// chapter is inserted before final steps, which changes how many queued names are removed
        /// at the end.
        /// </summary>
        protected readonly bool _hasCreateRecordActivity;

        public override string Name =>
             Text.MaintenanceWorkflowTitle;

        /// <summary>
        /// Gets the type of the create record activity.
        /// </summary>
        protected virtual Type CreateRecordActivity => typeof(CreateRecordBaseActivity);


        /// <summary>
        /// Names of stages not yet shown, in run order; with create record enabled it starts as
        /// as-found, cleaning and inspection, as-left, service data, create record, final steps.
        /// Each forward step removes a name and each step back reinserts one at index 0.
        /// </summary>
        public ObservableCollection<string> UpcomingChapters { get; } = new ObservableCollection<string>();


        /// <summary>
        /// Sub-workflows whose chapters are currently in play; CanStartItem asks them first about
        /// their own items, and HasUnsavedData checks each of them.
        /// </summary>
        protected readonly List<IWorkflow> _activeSubWorkflows = new List<IWorkflow>();


        /// <summary>
        /// Builds only the preparation chapter up front; sub-workflow chapters are appended later
        /// by the completion handlers, so at first the sub-workflows appear only by name in
        /// UpcomingChapters.
        /// </summary>
        public MaintenanceBaseExecutable(IRecordService recordService,
                                         IActivityFactory activityFactory,
                                         ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,                                         
                                         IWorkflow asFoundTestWorkflow,
                                         IAsLeftTestBaseWorkflow asLeftTestWorkflow,
                                         IServiceDataWorkflow serviceDataWorkflow,
                                         bool hasCreateRecordActivity = false)
            : base(recordService)
        {
            _activityFactory = activityFactory;
            _hasCreateRecordActivity = hasCreateRecordActivity;

            Chapters = new ObservableCollection<Chapter>();

            var prepChapter = new Chapter { Name = activityFactory.GetActivityDisplayName(typeof(PreparationActivity)) };
            _preparationItem = new ActivityWorkflowItem(activityFactory, typeof(PreparationActivity), prepChapter)
            {
                IsMandatory = true
            };
            // Subscribed before the chapter is added, so completing preparation is what first
            // moves the maintenance into the as-found test stage.
            _preparationItem.Completed += _preparationActivity_Completed;
            prepChapter.AddItem(_preparationItem);
            Chapters.Add(prepChapter);

            _asFoundTestWorkflow = asFoundTestWorkflow;
            _cleaningAndInspectionWorkflow = cleaningAndInspectionWorkflow;            
            _asLeftTestWorkflow = asLeftTestWorkflow;
            _serviceDataWorkflow = serviceDataWorkflow;

            UpcomingChapters.Add(_asFoundTestWorkflow.Name);
            UpcomingChapters.Add(_cleaningAndInspectionWorkflow.Name);
            UpcomingChapters.Add(_asLeftTestWorkflow.Name);
            UpcomingChapters.Add(_serviceDataWorkflow.Name);

            
            if (_hasCreateRecordActivity)
            {
                AddCreateRecordActivity();
            }

            // Final steps is queued last, after the optional create-record name.
            UpcomingChapters.Add(_activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)));            
        }

        /// <summary>
        /// Queues only the name; the create-record chapter itself is built in
        /// _serviceDataWorkflow_Completed.
        /// </summary>
        private void AddCreateRecordActivity()
        {
            UpcomingChapters.Add(_activityFactory.GetActivityDisplayName(CreateRecordActivity));
        }

        /// <summary>
        /// Initializes the sub-workflows in stage order and subscribes to each one after its own
        /// initialization, then initializes the base last; events a sub-workflow raises during its
        /// own InitializeAsync are not handled here.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await _asFoundTestWorkflow.InitializeAsync();
            _asFoundTestWorkflow.PropertyChanged += _asFoundTestWorkflow_PropertyChanged;
            _asFoundTestWorkflow.Completed += _asFoundTestWorkflow_Completed;

            await _cleaningAndInspectionWorkflow.InitializeAsync();
            _cleaningAndInspectionWorkflow.Completed += _cleaningAndInspectionWorkflow_Completed;

            await _asLeftTestWorkflow.InitializeAsync();
            _asLeftTestWorkflow.Completed += _asLeftTestWorkflow_Completed;
            // Changes to the as-left chapter list are mirrored into Chapters by
            // Chapters_CollectionChanged.
            _asLeftTestWorkflow.Chapters.CollectionChanged += Chapters_CollectionChanged;
            _asLeftTestWorkflow.PropertyChanged += _asLeftTestWorkflow_PropertyChanged;

            await _serviceDataWorkflow.InitializeAsync();
            _serviceDataWorkflow.Completed += _serviceDataWorkflow_Completed;

            await base.InitializeAsync();
        }

        /// <summary>
        /// Relays only CanFinish and CanStartItem changes of the as-found sub-workflow as changes
        /// of this executable; other property names are ignored.
        /// </summary>
        private void _asFoundTestWorkflow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CanFinish))
            {
                RaisePropertyChanged(nameof(CanFinish));
            }

            if (e.PropertyName == nameof(CanStartItem))
            {
                RaisePropertyChanged(nameof(CanStartItem));
            }
        }

        /// <summary>
        /// Same relay for the as-left sub-workflow; property changes of cleaning and inspection and
        /// of service data are not relayed.
        /// </summary>
        private void _asLeftTestWorkflow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CanFinish))
            {
                RaisePropertyChanged(nameof(CanFinish));
            }

            if (e.PropertyName == nameof(CanStartItem))
            {
                RaisePropertyChanged(nameof(CanStartItem));
            }
        }

        /// <summary>
        /// Acts only when preparation ended as Completed: closes the preparation chapter, which is
        /// last at this point, makes as-found active and moves it from the queue into Chapters.
        /// </summary>
        private void _preparationActivity_Completed(object sender, EventArgs e)
        {
            if (_preparationItem.Result == ExecutorResult.Completed)
            {
                Chapters.Last().IsOpen = false;
                _activeSubWorkflows.Add(_asFoundTestWorkflow);
                // The as-found name is at index 0 because nothing has been dequeued yet.
                UpcomingChapters.RemoveAt(0);

                foreach (var chapter in _asFoundTestWorkflow.Chapters)
                {
                    Chapters.Add(chapter);
                }
            }
        }

        /// <summary>
        /// Closes the create-record chapter once its item has completed; the chapter is found by
        /// display name, and First throws if no chapter carries that name.
        /// </summary>
        protected void _createCustomerReport_Completed(object sender, EventArgs e)
        {  
            if (_createCustomerReportItem?.Result == ExecutorResult.Completed)
            {
                Chapters.First(X => X?.Name == _activityFactory?.GetActivityDisplayName(CreateRecordActivity)).IsOpen = false;
            }
        }

        /// <summary>
        /// The as-found Completed event can fire more than once, so this both advances and rolls
        /// back. If cleaning and inspection is not shown last and as-found can finish, its chapters
        /// are appended. If it is shown last but as-found can no longer finish, they are removed
        /// and its name returns to the queue front; otherwise only UpdateIsNext runs.
        /// </summary>
        private void _asFoundTestWorkflow_Completed(object sender, EventArgs e)
        {
            if (!_cleaningAndInspectionWorkflow.Chapters.Contains(Chapters.Last()) && _asFoundTestWorkflow.CanFinish)
            {
                _activeSubWorkflows.Add(_cleaningAndInspectionWorkflow);
                UpcomingChapters.RemoveAt(0);

                foreach (var chapter in _cleaningAndInspectionWorkflow.Chapters)
                {
                    Chapters.Add(chapter);
                }
            }
            else if (_cleaningAndInspectionWorkflow.Chapters.Contains(Chapters.Last()) && !_asFoundTestWorkflow.CanFinish)
            {
                _activeSubWorkflows.Remove(_cleaningAndInspectionWorkflow);

                foreach (var chapter in _cleaningAndInspectionWorkflow.Chapters)
                {
                    Chapters.Remove(chapter);
                }

                UpcomingChapters.Insert(0, _cleaningAndInspectionWorkflow.Name);
            }

            UpdateIsNext();
        }

        /// <summary>
        /// Completing cleaning and inspection ends the as-found stage: its chapters are closed, it
        /// leaves the active set and its certificate item is marked final, before the same
        /// advance-or-roll-back choice is made for as-left.
        /// </summary>
        private void _cleaningAndInspectionWorkflow_Completed(object sender, EventArgs e)
        {
            CloseChaptersForWorkflow(_asFoundTestWorkflow);
            _activeSubWorkflows.Remove(_asFoundTestWorkflow);

            // Expects the certificate to be the first item of the as-found workflow's first
            // chapter; First throws if there is no chapter or no item there, and an item of
            // another type is left alone.
            var certificate = _asFoundTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
            if (certificate != null)
                certificate.IsFinal = true;

            if (!_asLeftTestWorkflow.Chapters.Contains(Chapters.Last()) && _cleaningAndInspectionWorkflow.CanFinish)
            {   
                // Guarded against a second entry and removed from the queue by name rather than by
                // position, so a repeated completion neither adds as-left twice nor removes
                // another stage's name.
                if (_activeSubWorkflows.Contains(_asLeftTestWorkflow) == false)
                    _activeSubWorkflows.Add(_asLeftTestWorkflow);
                var indexOfDocs = UpcomingChapters.IndexOf(_asLeftTestWorkflow.Name);
                if(indexOfDocs != -1)
                    UpcomingChapters.RemoveAt(indexOfDocs);

                foreach (var chapter in _asLeftTestWorkflow.Chapters)
                {
                    Chapters.Add(chapter);
                }
            }
            else if (_asLeftTestWorkflow.Chapters.Contains(Chapters.Last()) && !_cleaningAndInspectionWorkflow.CanFinish)
            {
                _activeSubWorkflows.Remove(_asLeftTestWorkflow);

                foreach (var chapter in _asLeftTestWorkflow.Chapters)
                {
                    Chapters.Remove(chapter);
                }

                UpcomingChapters.Insert(0, _asLeftTestWorkflow.Name);
            }
        }

        /// <summary>
        /// Completing as-left ends cleaning and inspection, then advances to or rolls back service
        /// data by the same rule the earlier stages use.
        /// </summary>
        protected virtual void _asLeftTestWorkflow_Completed(object sender, EventArgs e)
        {
            CloseChaptersForWorkflow(_cleaningAndInspectionWorkflow);
            _activeSubWorkflows.Remove(_cleaningAndInspectionWorkflow);

            if (!_serviceDataWorkflow.Chapters.Contains(Chapters.Last()) && _asLeftTestWorkflow.CanFinish)
            {
                _activeSubWorkflows.Add(_serviceDataWorkflow);
                UpcomingChapters.RemoveAt(0);

                foreach (var chapter in _serviceDataWorkflow.Chapters)
                {
                    Chapters.Add(chapter);
                }
            }
            else if (_serviceDataWorkflow.Chapters.Contains(Chapters.Last()) && !_asLeftTestWorkflow.CanFinish)
            {
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                foreach (var chapter in _serviceDataWorkflow.Chapters)
                {
                    Chapters.Remove(chapter);
                }

                UpcomingChapters.Insert(0, _serviceDataWorkflow.Name);
            }

            UpdateIsNext();
        }

        /// <summary>
        /// Acts only when service data can finish: closes as-left and marks its certificate final,
        /// closes the current last chapter, removes service data and as-left from the active set,
        /// and appends the closing chapters.
        /// </summary>
        protected virtual void _serviceDataWorkflow_Completed(object sender, EventArgs e)
        {
            if (_serviceDataWorkflow.CanFinish)
            {
                CloseChaptersForWorkflow(_asLeftTestWorkflow);
                _activeSubWorkflows.Remove(_asLeftTestWorkflow);

                var certificate = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
                if (certificate != null)
                    certificate.IsFinal = true;

                // Closes whichever chapter is currently last, before the closing chapters are
                // appended after it.
                Chapters[Chapters.Count - 1].IsOpen = false;
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                // Tracing the queue, by now the four stage names are gone, so with create record
                // enabled it holds exactly the create-record and final-steps names and both are
                // removed; without it only the final-steps name remains.
                if (_hasCreateRecordActivity)
                {
                    var reportChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(CreateRecordActivity) };
                    // Not mandatory, so the report can be skipped; CanStartItem lets it start at
                    // any time until it is completed or canceled.
                    _createCustomerReportItem = new ActivityWorkflowItem(_activityFactory, CreateRecordActivity, reportChapter)
                    {
                        IsMandatory = false
                    };
                    _createCustomerReportItem.Completed += _createCustomerReport_Completed;
                    reportChapter.AddItem(_createCustomerReportItem);
                    Chapters.Add(reportChapter);

                    var finalStepsChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };
                    _finalStepsItem = GetFinalStepsActivity(finalStepsChapter);
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);

                    UpcomingChapters.RemoveAt(0);
                    UpcomingChapters.RemoveAt(0);
                }
                else
                {
                    var finalStepsChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };
                    _finalStepsItem = GetFinalStepsActivity(finalStepsChapter);
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);

                    UpcomingChapters.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Overridable hook that builds the final-steps item for the given chapter; the base
        /// version makes it mandatory.
        /// </summary>
        protected virtual ActivityWorkflowItem GetFinalStepsActivity(Chapter finalSteps)
        {
            return new ActivityWorkflowItem(_activityFactory, typeof(FinalStepsActivity), finalSteps)
            {
                IsMandatory = true
            };
        }

        /// <summary>
        /// Closes the create-record chapter if that report was completed, then marks the whole
        /// maintenance finishable only when final steps itself completed.
        /// </summary>
        protected virtual void _finalStepsActivity_Completed(object sender, EventArgs e)
        {
            if (_createCustomerReportItem?.Result == ExecutorResult.Completed)
            {
                Chapters.First(X => X?.Name == _activityFactory?.GetActivityDisplayName(CreateRecordActivity)).IsOpen = false;
            }

            if (_finalStepsItem.Result == ExecutorResult.Completed)
            {
                CanFinish = true;
            }
        }

        /// <summary>
        /// Mirrors additions and removals in the as-left workflow's chapter list into Chapters,
        /// applying removals before additions. New chapters go to the end of Chapters, not to their
        /// position in the source list.
        /// </summary>
        private void Chapters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    Chapters.Remove((Chapter)item);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    Chapters.Add((Chapter)item);
                }
            }
        }

        bool _canFinish = false;
        /// <summary>
        /// Raises the change notification only when the value really changes; once true,
        /// CanStartItem refuses every item.
        /// </summary>
        public override bool CanFinish 
        {
            get { return _canFinish; }
            protected set
            {
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }
        
        /// <summary>
        /// Decides in a fixed order: nothing once finished; the create-record item, matched by
        /// name, while it is neither completed nor canceled; an item owned by an active
        /// sub-workflow by that sub-workflow's answer; otherwise only items in the last chapter
        /// shown.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (CanFinish)
            {
                return false;
            }

            if (_createCustomerReportItem != null && item.Name == _activityFactory?.GetActivityDisplayName(CreateRecordActivity) 
                && _createCustomerReportItem?.Result != ExecutorResult.Completed && _createCustomerReportItem?.Result != ExecutorResult.Canceled)
            {
                // The create customer report item can be started no matter what happens
                return true;
            }

            // The first active sub-workflow whose chapters contain the item decides, even when its
            // answer is false.
            foreach (var subWorkflow in _activeSubWorkflows)
            {
                if (subWorkflow.Chapters.Any(chapter => chapter.Items.Contains(item)))
                {
                    return subWorkflow.CanStartItem(item);
                }
            }

            return Chapters.Last().Items.Contains(item);
        }

        /// <summary>
        /// Starting an as-left item while service data is shown last and cannot yet finish takes
        /// the service data chapters back out and requeues its name, returning the maintenance to
        /// the as-left stage before the base starts the item.
        /// </summary>
        public override void StartItem(IWorkflowItem item)
        {
            if (_asLeftTestWorkflow.Chapters.Any(chapter => chapter.Items.Contains(item)) &&
                _serviceDataWorkflow.Chapters.Contains(Chapters.Last()) && !_serviceDataWorkflow.CanFinish)
            {
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                foreach(var chapter in _serviceDataWorkflow.Chapters)
                {
                    Chapters.Remove(chapter);
                }

                UpcomingChapters.Insert(0, _serviceDataWorkflow.Name);
            }

            base.StartItem(item);
        }

        /// <summary>
        /// Only chapters present both in Chapters and in the given workflow's chapters are closed;
        /// none are removed.
        /// </summary>
        protected void CloseChaptersForWorkflow(IWorkflow workflow)
        {
            foreach (var chapter in Chapters)
            {
                if (workflow.Chapters.Contains(chapter))
                {
                    chapter.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Each active sub-workflow is cast to IDataProducer, so every sub-workflow placed in the
        /// active set must implement it or this getter throws InvalidCastException.
        /// </summary>
        public override bool HasUnsavedData => _preparationItem.HasUnsavedData ||
                                               _activeSubWorkflows.Any(workflow => ((IDataProducer)workflow).HasUnsavedData);
    }
}
