/*
 * Extends the base maintenance flow with an optional load/min-weigh chapter and a mandatory
 * final-steps chapter, and orders them by whether the balance model is approved. The constructor
 * builds both chapters up front. InitializeAsync then rewrites the UpcomingChapters name list, and
 * the completion handlers move chapters from that list into Chapters as they become reachable.
 * With an approved model the service-data name leaves the upcoming list and load/min-weigh follows
 * as-left; otherwise it follows service data. The handlers read _isBalanceApproved, so
 * InitializeAsync must finish before completions arrive for the approved path to apply.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using System.Collections.Specialized;
using PRIRONOR.Calralio.Balance.TigrisBalances.Workflow;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    /// <summary>
    /// This subClass adds new features and functionality to the MaintenanceBaseExecutable class
    /// </summary>
    public class MaintenanceExecutable : MaintenanceBaseExecutable
    {
        /// <summary>
        /// A cancellation token source
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();

        /// <summary>
        /// Queried once, in InitializeAsync; the constructor rejects null so that call has an
        /// object.
        /// </summary>
        private readonly IBalance _balance;
        private readonly ActivityWorkflowItem _loadMinWeighWorkflowItem;
        /// <summary>
        /// Kept outside Chapters until a completion handler inserts it; the Contains checks keep it
        /// from being inserted twice.
        /// </summary>
        private readonly Chapter _loadMinWeighChapter;
        private Chapter _finalStepsChapter;
        /// <summary>
        /// Stays false until InitializeAsync has awaited the balance, so earlier completions take
        /// the non-approved paths.
        /// </summary>
        private bool _isBalanceApproved;

        public MaintenanceExecutable(PRIRONOR.Calralio.Record.IRecordService recordService, IActivityFactory activityFactory,
            ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
            IAsFoundTestWorkflow asFoundTestWorkflow, IAsLeftTestWorkflow asLeftTestWorkflow,
            IServiceDataWorkflow serviceDataWorkflow, ICore core, IDsmService dsmService, IMediaManager mediaManager, IBalance balance
            , bool hasCreateRecordActivity = false)
            : base(recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow, asLeftTestWorkflow,
            serviceDataWorkflow, hasCreateRecordActivity)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            _balance = balance;
            _loadMinWeighChapter = new Chapter {Name = activityFactory.GetActivityDisplayName(typeof(LoadMinWeighActivity))};
            _loadMinWeighWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(LoadMinWeighActivity), _loadMinWeighChapter) {IsMandatory = false};
            _loadMinWeighChapter.AddItem(_loadMinWeighWorkflowItem);
            _loadMinWeighWorkflowItem.Completed += LoadMinWeighWorkflowItem_Completed;

            _finalStepsChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };

            // Assigns the inherited _finalStepsItem a mandatory item in this class's own
            // final-steps chapter, whose completion goes to the override below.
            _finalStepsItem = new ActivityWorkflowItem(_activityFactory, typeof(FinalStepsActivity), _finalStepsChapter) { IsMandatory = true };
            _finalStepsItem.Completed += _finalStepsActivity_Completed;
            _finalStepsChapter.AddItem(_finalStepsItem);

            // Hooked before this class moves any chapters, so every later insert or removal runs
            // Chapters_CollectionChanged.
            Chapters.CollectionChanged += Chapters_CollectionChanged;
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, balance);
        }

        /// <summary>
        /// An asynchronous task that initialize this instance.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Last throws on an empty list, so base initialization must leave at least one entry;
            // a trailing empty entry is swapped for the final-steps display name.
            if (string.IsNullOrEmpty(UpcomingChapters.Last()))
            {
                UpcomingChapters.Remove("");
                UpcomingChapters.Add(_activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)));
            }

            _isBalanceApproved = await _balance.IsApprovedModel(CancellationTokenSource.Token);
            // Example: from [A, AsLeft, ServiceData, Final] the approved branch gives [A, AsLeft,
            // LoadMinWeigh, Final] and the other gives [A, AsLeft, ServiceData, LoadMinWeigh,
            // Final]. If the anchor name is absent, IndexOf returns -1 and the name goes to index
            // 0.
            if (_isBalanceApproved)
            {
                UpcomingChapters.Remove(_serviceDataWorkflow.Name);
                var indexOfAsLeft = UpcomingChapters.IndexOf(_asLeftTestWorkflow.Name);
                UpcomingChapters.Insert(indexOfAsLeft + 1, _loadMinWeighWorkflowItem.Name);
            }
            else
            {
                var indexOfAsLeft = UpcomingChapters.IndexOf(_serviceDataWorkflow.Name);
                UpcomingChapters.Insert(indexOfAsLeft + 1, _loadMinWeighWorkflowItem.Name);
            }
        }

        private void Chapters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every change to Chapters, including this class's own inserts and removals,
            // and finds the chapter by title text rather than by reference.
            var serviceDataChapter = Chapters.FirstOrDefault(x => x.Name == Text.FinalStepsTitle);
            if (serviceDataChapter != null)
            {
                // First throws if the service-data workflow has no chapters; IndexOf gives -1 when
                // that chapter is not in Chapters, and the close is skipped.
                var indexOfFirstChapter = Chapters.IndexOf(_serviceDataWorkflow.Chapters.First());
                if (indexOfFirstChapter != -1)
                {
                    Chapters[indexOfFirstChapter].IsOpen = false;
                }
            }
        }

        /// <summary>
        ///An event handler that event is raised when the as left workflow is completed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void _asLeftTestWorkflow_Completed(object sender, EventArgs e)
        {
            if (!_isBalanceApproved)
            {
                base._asLeftTestWorkflow_Completed(sender, e);
                return;
            }

            // Approved path: cleaning-and-inspection is closed and leaves the active sub-workflows
            // before deciding what follows as-left.
            CloseChaptersForWorkflow(_cleaningAndInspectionWorkflow);
            _activeSubWorkflows.Remove(_cleaningAndInspectionWorkflow);

            if (_asLeftTestWorkflow.CanFinish)
            {
                if (!Chapters.Contains(_loadMinWeighChapter))
                {
                    // The head of UpcomingChapters is dropped as this chapter's entry, since the
                    // approved ordering puts load/min-weigh right after as-left; RemoveAt throws
                    // on an empty list.
                    UpcomingChapters.RemoveAt(0);
                    var indexOfLastChapter = Chapters.IndexOf(_asLeftTestWorkflow.Chapters.First());
                    Chapters.Insert(indexOfLastChapter + 1, _loadMinWeighWorkflowItem.Chapter);
                }
                // Add always appends, so final steps goes last; its name leaves the upcoming list
                // only if it is now at the head.
                if (!Chapters.Contains(_finalStepsChapter))
                {
                    Chapters.Add(_finalStepsChapter);
                    if (UpcomingChapters[0] == _finalStepsChapter.Name)
                    {
                        UpcomingChapters.RemoveAt(0);
                    }
                }
            }
            else if (!_asLeftTestWorkflow.CanFinish)
            {
                // When as-left can no longer finish, both chapters are taken out and their names
                // pushed back to the head, final steps first, so load/min-weigh ends up ahead of
                // it.
                if (Chapters.Contains(_finalStepsChapter))
                {
                    Chapters.Remove(_finalStepsChapter);
                    UpcomingChapters.Insert(0, _finalStepsChapter.Name);
                }
                if (Chapters.Contains(_loadMinWeighChapter))
                {
                    Chapters.Remove(_loadMinWeighChapter);
                    UpcomingChapters.Insert(0, _loadMinWeighChapter.Name);
                }
            }

            UpdateIsNext();
        }

        /// <summary>
        ///An event handler that event is raised when the service data workflow is completed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void _serviceDataWorkflow_Completed(object sender, EventArgs e)
        {
            // Nothing changes unless service data can finish; unlike the as-left override, the
            // base handler is never called.
            if (_serviceDataWorkflow.CanFinish)
            {
                CloseChaptersForWorkflow(_asLeftTestWorkflow);
                _activeSubWorkflows.Remove(_asLeftTestWorkflow);
                // First throws if that chapter has no items; the null check covers an item of
                // another type.
                var certificateWorkflowItem = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
                // The Items of the first Chapter of the as left workflow will always return an item of the CertificateWorkflowItem type.
                if (certificateWorkflowItem != null)
                {
                    certificateWorkflowItem.IsFinal = true;
                }
                // Closes whatever chapter is last at this point, before load/min-weigh and final
                // steps are placed behind it; throws if Chapters is empty.
                Chapters[Chapters.Count - 1].IsOpen = false;
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                if (!Chapters.Contains(_loadMinWeighWorkflowItem.Chapter))
                {
                    // Same pattern as the as-left handler, but anchored after the service-data
                    // chapter, matching the non-approved ordering from InitializeAsync.
                    UpcomingChapters.RemoveAt(0);
                    var indexOfLastChapter = Chapters.IndexOf(_serviceDataWorkflow.Chapters.First());
                    Chapters.Insert(indexOfLastChapter + 1, _loadMinWeighWorkflowItem.Chapter);
                }
                if (!Chapters.Contains(_finalStepsChapter))
                {
                    Chapters.Add(_finalStepsChapter);
                    if (UpcomingChapters[0] == _finalStepsChapter.Name)
                    {
                        UpcomingChapters.RemoveAt(0);
                    }
                }
            }
        }

        private void LoadMinWeighWorkflowItem_Completed(object sender, EventArgs e)
        {
            if (_loadMinWeighWorkflowItem != null && _loadMinWeighWorkflowItem.Result == ExecutorResult.Succeeded)
            {
                // First throws if no chapter carries the item's name, so the chapter must be in
                // Chapters when the item succeeds.
                Chapters.First(X => X?.Name == _loadMinWeighWorkflowItem.Name).IsOpen = false;
            }

            // In the non-approved flow, closing as-left and marking the certificate final happen
            // in _serviceDataWorkflow_Completed instead.
            if (!_isBalanceApproved)
            {
                return;
            }

            CloseChaptersForWorkflow(_asLeftTestWorkflow);
            _activeSubWorkflows.Remove(_asLeftTestWorkflow);
            var certificateWorkflowItem = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
            // The Items of the first Chapter of the as left workflow will always return an item of the CertificateWorkflowItem type.
            if (certificateWorkflowItem != null)
            {
                certificateWorkflowItem.IsFinal = true;
            }

            // If final steps is not yet in Chapters, the create-record chapter lands before it; if
            // the as-left handler already appended final steps, it lands after. Each run builds a
            // new chapter and replaces _createCustomerReportItem.
            if (_hasCreateRecordActivity)
            {
                var chapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(CreateRecordActivity) };
                _createCustomerReportItem = new ActivityWorkflowItem(_activityFactory, CreateRecordActivity, chapter)
                {
                    IsMandatory = false
                };
                _createCustomerReportItem.Completed += _createCustomerReport_Completed;
                chapter.AddItem(_createCustomerReportItem);

                Chapters.Add(chapter);

                if (!Chapters.Contains(_finalStepsChapter))
                {
                    Chapters.Add(_finalStepsChapter);
                    if (UpcomingChapters[0] == _finalStepsChapter.Name)
                    {
                        UpcomingChapters.RemoveAt(0);
                    }
                }
                // Drops the next head of UpcomingChapters, after any final-steps name removed
                // above; throws if the list is empty by then.
                UpcomingChapters.RemoveAt(0);
            }
            else if (!Chapters.Contains(_finalStepsChapter))
            {
                Chapters.Add(_finalStepsChapter);
                if (UpcomingChapters[0] == _finalStepsChapter.Name)
                {
                    UpcomingChapters.RemoveAt(0);
                }
            }

            // Opens the final-steps chapter after either branch; the -1 check skips it if absent.
            var index = Chapters.IndexOf(_finalStepsChapter);
            if (index != -1)
            {
                Chapters[index].IsOpen = true;
            }
        }

        protected override void _finalStepsActivity_Completed(object sender, EventArgs e)
        {
            base._finalStepsActivity_Completed(sender, e);

            // Base handling runs first; on success the load/min-weigh chapter is also closed, and
            // First throws if no chapter has that name.
            if (_finalStepsItem.Result == ExecutorResult.Succeeded)
            {
                Chapters.First(X => X?.Name == _loadMinWeighWorkflowItem.Name).IsOpen = false;
            }
        }

        /// <summary>
        /// Test whether the workflow item can be started in the workflow
        /// </summary>
        /// <param name="item">The workflow item</param>
        /// <returns><code>True</code> if the item can be started, else <code>false</code></returns>
        public override bool CanStartItem(IWorkflowItem item)
        {
            // Until load/min-weigh has succeeded or failed it may start only while the workflow
            // cannot finish; after either result, or for other items, the base rule applies. Items
            // match by Name, not reference.
            if (_loadMinWeighWorkflowItem != null
                && _loadMinWeighWorkflowItem.Name == item.Name
                && _loadMinWeighWorkflowItem.Result != ExecutorResult.Succeeded
                && _loadMinWeighWorkflowItem.Result != ExecutorResult.Failed)
            {
                return !CanFinish;
            }

            return base.CanStartItem(item);
        }
    }
}
