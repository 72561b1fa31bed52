/*
 * Builds a balance maintenance workflow that adds an optional load min/weigh activity chapter
 * right after the service data step. The constructor creates that chapter and its item, hooks its
 * completion, and puts its name into UpcomingChapters just after the service data entry. When
 * service data completes and can finish, the as-left and service data subworkflows are closed and
 * removed, the load min/weigh chapter moves from UpcomingChapters into Chapters, and a final steps
 * chapter is appended, preceded by a record-report chapter when requested. Completion handlers
 * later close the load min/weigh chapter, and CanStartItem decides when it may start.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class MaintenanceExecutable : MaintenanceBaseExecutable
    {
        #region Fields

        /// <summary>
        /// The only item of the load min/weigh chapter, created once in the constructor; later code
        /// finds its chapter in UpcomingChapters and Chapters by this item's Name, taking the first
        /// match.
        /// </summary>
        private readonly ActivityWorkflowItem _loadMinWeighWorkflowItem;

        #endregion

        #region Constructores

        public MaintenanceExecutable(
            IRecordService recordService,
            IActivityFactory activityFactory,
            ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
            IAsFoundTestWorkflow asFoundTestWorkflow,
            IAsLeftTestWorkflow asLeftTestWorkflow,
            IServiceDataWorkflow serviceDataWorkflow,
            ICore core,
            IDsmService dsmService,
            IMediaManager mediaManager,
            IBalance balance,
            bool hasCreateRecordActivity = false)
            : base(
                recordService,
                activityFactory,
                cleaningAndInspectionWorkflow,
                (IWorkflow)asFoundTestWorkflow,
                (IAsLeftTestBaseWorkflow)asLeftTestWorkflow,
                serviceDataWorkflow,
                hasCreateRecordActivity)
        {
            // This check runs after the base constructor, so a null balance throws only once base
            // setup has already happened.
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }

            Balance = balance;

            // Calls the virtual InitializeLoadMinWeighDataState from the constructor, so an
            // override runs before _loadMinWeighWorkflowItem and DashBoard are assigned and must
            // not rely on them.
            InitializeState();

            var loadMinWeighChapter = new Chapter
            {
                Name = activityFactory.GetActivityDisplayName(ActivityType)
            };

            // IsMandatory is false, so the chapter is optional.
            _loadMinWeighWorkflowItem = new ActivityWorkflowItem(activityFactory, ActivityType, loadMinWeighChapter)
            {
                IsMandatory = false
            };
            loadMinWeighChapter.AddItem(_loadMinWeighWorkflowItem);
            _loadMinWeighWorkflowItem.Completed += LoadMinWeighWorkflowItem_Completed;

            // IndexOf gives -1 when the service data name is not upcoming, and the pre-increment
            // then inserts at 0; with [A, ServiceData, B] it yields 1, and the new name lands at
            // 2, giving [A, ServiceData, LoadMinWeigh, B].
            var index = UpcomingChapters.IndexOf(_serviceDataWorkflow.Name);
            InsertUpcomingChapter(++index, _loadMinWeighWorkflowItem.Name);

            // initialize maintenance activity
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, Balance);
        }

        #endregion

        #region Properties

        protected IBalance Balance { get; }

        #endregion

        #region Methods

        private void InitializeState()
        {
            InitializeLoadMinWeighDataState();
        }

        protected virtual void InitializeLoadMinWeighDataState()
        {
        }

        private Type ActivityType
        {
            get
            {
                return LoadMinWeighActivityType;
            }
        }

        private Type LoadMinWeighActivityType
        {
            get
            {
                return typeof(LoadMinWeighActivity);
            }
        }

        /// <summary>
        /// Delegates to a virtual method, which, like InitializeState, is reached from the
        /// constructor, so an override runs before the rest of the constructor.
        /// </summary>
        private void InsertUpcomingChapter(
            int index,
            string item)
        {
            InsertLoadMinWeighDataUpcomingChapter(index, item);
        }

        protected virtual void InsertLoadMinWeighDataUpcomingChapter(
            int index,
            string item)
        {
            UpcomingChapters.Insert(index, item);
        }

        /// <summary>
        /// Finds the load min/weigh chapter by reference in Chapters rather than by name.
        /// </summary>
        protected virtual void SetChaptersIsOpenByIndex()
        {
            Chapters[Chapters.IndexOf(_loadMinWeighWorkflowItem.Chapter)].IsOpen = true;
        }

        protected override void _serviceDataWorkflow_Completed(object sender, EventArgs e)
        {
            // Nothing changes unless service data can finish.
            if (_serviceDataWorkflow.CanFinish)
            {
                // first close chapters, then delete subworkflow
                // close general chapters for AsLeft workflow
                CloseChaptersForWorkflow(_asLeftTestWorkflow);
                // remove AsLeft test subworkflow in _activeSubWorkflows
                _activeSubWorkflows.Remove(_asLeftTestWorkflow);
                // set IsFinal argument on certificate item of the AsLeft workflow
                var certificateWorkflowItem = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
                // The first item of the first as-left chapter is marked final only if it is a
                // CertificateWorkflowItem; First throws if that chapter or item list is empty.
                if (certificateWorkflowItem != null)
                {
                    certificateWorkflowItem.IsFinal = true;
                }

                // Closes whatever chapter is last at this point, before any new chapters are
                // appended below.
                Chapters[Chapters.Count - 1].IsOpen = false;

                // remove subworkflow
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                // The load min/weigh chapter is added only while its name is still upcoming.
                if (UpcomingChapters.IndexOf(_loadMinWeighWorkflowItem.Name) != -1)
                {
                    // insert load min/weigh data chapter
                    InsertLoadMinWeighDataChapter();
                }

                // Each chapter appended below drops the head of UpcomingChapters, so this branch
                // removes two entries and the other removes one.
                if (_hasCreateRecordActivity)
                {
                    var reportChapter = new Chapter()
                    {
                        Name = _activityFactory.GetActivityDisplayName(CreateRecordActivity)
                    };
                    _createCustomerReportItem = new ActivityWorkflowItem(_activityFactory, CreateRecordActivity, reportChapter)
                    {
                        IsMandatory = false
                    };
                    _createCustomerReportItem.Completed += _createCustomerReport_Completed;
                    reportChapter.AddItem(_createCustomerReportItem);
                    Chapters.Add(reportChapter);

                    var finalStepsChapter = new Chapter()
                    {
                        Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity))
                    };
                    _finalStepsItem = new ActivityWorkflowItem(
                        _activityFactory,
                        typeof(FinalStepsActivity),
                        finalStepsChapter)
                    {
                        IsMandatory = true
                    };
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);
                    UpcomingChapters.RemoveAt(0);
                    UpcomingChapters.RemoveAt(0);
                }
                else
                {
                    var finalStepsChapter = new Chapter()
                    {
                        Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity))
                    };
                    _finalStepsItem = new ActivityWorkflowItem(
                        _activityFactory,
                        typeof(FinalStepsActivity),
                        finalStepsChapter)
                    {
                        IsMandatory = true
                    };
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);
                    UpcomingChapters.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Assumes the load min/weigh name is the head of UpcomingChapters when called, since it
        /// removes index 0 without checking.
        /// </summary>
        protected virtual void InsertLoadMinWeighDataChapter()
        {
            // remove upcoming chapter
            UpcomingChapters.RemoveAt(0);
            // insert load min/weigh data chapter in workflow
            var indexOfServiceDataChapter = Chapters.IndexOf(_serviceDataWorkflow.Chapters.First());
            // Places the chapter right after the service data workflow's first chapter; if that
            // chapter sits at index 3, it goes to 4, and if it is not found, to 0.
            Chapters.Insert(++indexOfServiceDataChapter, _loadMinWeighWorkflowItem.Chapter);
        }
        
        private void LoadMinWeighWorkflowItem_Completed(object sender, EventArgs e)
        {
            // Only a PASS result closes the chapter; a FAIL leaves it open.
            if (_loadMinWeighWorkflowItem != null && _loadMinWeighWorkflowItem.Result == ExecutorResult.PASS)
            {
                // The null-conditional tolerates null entries in Chapters; First throws if no
                // chapter has the item's name.
                var chapter = Chapters.First(X => X?.Name == _loadMinWeighWorkflowItem.Name);
                chapter.IsOpen = false;
            }
        }

        protected override void _finalStepsActivity_Completed(object sender, EventArgs e)
        {
            // The base handler runs first, then the load min/weigh chapter is closed.
            base._finalStepsActivity_Completed(sender, e);
            SetChaptersIsOpenByName();
        }

        protected virtual void SetChaptersIsOpenByName()
        {
            // Unlike the completion handler, this lookup has no null guard on chapter entries and
            // throws if no name matches.
            Chapters.First(x => x.Name == _loadMinWeighWorkflowItem.Name).IsOpen = false;
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            // The load min/weigh item may start while it has neither PASS nor FAIL and the
            // workflow cannot yet finish; once it has either result, the base rule decides.
            if (_loadMinWeighWorkflowItem != null &&
                _loadMinWeighWorkflowItem.Name == item.Name &&
                _loadMinWeighWorkflowItem.Result != ExecutorResult.PASS &&
                _loadMinWeighWorkflowItem.Result != ExecutorResult.FAIL)
            {
                if (CanFinish)
                {
                    return false;
                }
                return true;
            }
            return base.CanStartItem(item);
        }

        #endregion
    }
}
