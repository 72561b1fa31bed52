/*
 * Adapts a WorkflowBasePro to the WorkflowExecutable base. A derived class assigns Workflow; from
 * then on, chapters, titles, media and instruction are read from it, and item start checks and
 * unsaved-data checks are forwarded to it. UpdateIsNext runs the workflow's own UpdateIsNext and,
 * once that reports completion, stores the result of FinalizeWorkflow, which is what CanFinish
 * returns. Starting an item runs the base start, then lets the owning chapter replace the
 * activity's configuration and record the start. A certificate update raised by the workflow also
 * triggers UpdateIsNext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public abstract class WorkflowBaseProExecutable : WorkflowExecutable
    {
        protected readonly IActivityFactory _activityFactory;
        
        /// <summary>
        /// Null until Workflow is assigned; every forwarding member assumes it is set.
        /// </summary>
        protected WorkflowBasePro _workflow;
        /// <summary>
        /// Backs CanFinish. It is written only when the workflow reports completion, so a later
        /// pass that is not complete leaves it as it was.
        /// </summary>
        protected bool _workflowIsFinish;

        public override string Name { get; }
        
        protected string _ReportId => Name;
        protected WorkflowBasePro Workflow
        {
            get => _workflow;
            // Assigning subscribes to the workflow's PropertyChanged and replaces the base
            // Chapters with the workflow's collection, so both share one list. A null value throws
            // at the subscription, and each assignment adds one more subscription to the object
            // assigned.
            set
            {
                _workflow = value;
                _workflow.PropertyChanged += _workflow_PropertyChanged;
                Chapters = _workflow.Chapters;
            }
        }
        
        private void _workflow_PropertyChanged(object sender, 
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the certificate-performed notification, whose name is the text
            // Text.CalibrationCertificatePerformed, triggers a progress update; all other names
            // are ignored.
            if (e.PropertyName.Equals(Text.CalibrationCertificatePerformed))
            {
                // a performed certificate item updates the workflow
                UpdateIsNext();
            }
        }
        public string ReportId => _ReportId;

        public string WorkflowTitle => Workflow.WorkflowTitle;
        public string MediaInstructionTitle => Workflow.MediaInstructionTitle;

        public IReadOnlyList<IMediaItem> MediaItems => Workflow.MediaItems;

        public bool IsMediaItemsListVisible => Workflow.IsMediaItemsListVisible;

        public Instruction WorkflowInstruction => Workflow.WorkflowInstruction;


        public virtual string ProceedLabel => Workflow.ProceedLabel;

        public override bool HasUnsavedData => HasUnsavedWorkflowData();
    
        #region WorkflowBase
                
        #region Constructor ----------------
        /// <summary>
        /// Creates a new workflow with the given name
        /// </summary>
        /// <param name="WorkFlowName">Name of the workflow</param>
        protected WorkflowBaseProExecutable(
            string WorkFlowName, 
            IRecordService recordService, 
            IActivityFactory activityFactory)
            : base(recordService)
        {
            // Name is fixed here, and ReportId repeats it.
            Name = WorkFlowName;
            _activityFactory = activityFactory;
        }

        #endregion Constructor ----------------

        #region Protected and Private methods   --------
        protected override void UpdateIsNext()
        {
            // Requires Workflow to be assigned; otherwise an exception is thrown.
            if (Workflow != null)
            {
                if (Workflow.UpdateIsNext())
                {
                    // FinalizeWorkflow runs on every pass in which the workflow reports
                    // completion, not just the first one.
                    _workflowIsFinish = FinalizeWorkflow();
                }
            }
            else
            {
                throw new InvalidOperationException("No Workflow exist");
            }
        }
        #endregion Protected and Private methods   --------
        public override async Task InitializeAsync()
        {
            // The dashboard must be set before initialization; otherwise the base initialization
            // does not run.
            if (DashBoard == null)
            {
                throw new ArgumentNullException(nameof(DashBoard));
            }
            await base.InitializeAsync();
        }
    
        #region Public methods    ----------------

        /// <summary>
        /// The default reports success, so CanFinish becomes true as soon as the workflow
        /// completes. Overrides can return false to keep it disabled.
        /// </summary>
        protected virtual bool FinalizeWorkflow()
        {
            return true; //default is finalized
        }
        /// <summary>
        /// A null item or a missing workflow throws; otherwise the workflow decides from the item's
        /// chapter.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == null)
            {
                throw new InvalidOperationException("No WorkflowItem exist");
            }

            if (Workflow == null)
            {
                throw new InvalidOperationException("No Workflow exist");
            }

            return Workflow.CanStartItem(item);
        }

        public virtual bool HasUnsavedWorkflowData()
        {
            if (Workflow == null)
            {
                throw new InvalidOperationException("No Workflow exist");
            }

            return Workflow.HasUnsavedData;
        }
        #endregion Public methods    ----------------

        #endregion WorkflowBase

        #region Interface 

        //// Interface CanFinish IWorkflow ---------------------------------
        public override bool CanFinish
        {
            get => _workflowIsFinish;
            // Writes are ignored; the value comes only from _workflowIsFinish.
            protected set { }
        }
        /// <summary>
        /// No report file handler is passed on here, unlike the overload below.
        /// </summary>
        public override void StartItem(IWorkflowItem item)
        {
            base.StartItem(item);
            WorkflowItemIsStarted(item, null);
        }

        public virtual void StartItem(IWorkflowItem item, IWorkflowProCustomerReportFileHandler customerReportFileHandler)
        {
            base.StartItem(item);
            WorkflowItemIsStarted(item, customerReportFileHandler);
        }
        #endregion Interface

        /// <summary>
        /// This function only write the report state for the corresponding chapter
        /// which must be done to be able to restart the restart workflow where you left of last time.
        /// Usually you want also report the results into the bin file, but this is done in the repective chapter.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="customerReportFileHandler"></param>
        private void WorkflowItemIsStarted(IWorkflowItem item, IWorkflowProCustomerReportFileHandler customerReportFileHandler)
        {
            // When the current activity has a configuration, the owning chapter may swap it; for
            // example, StdCreateReportChapter returns its stored configuration with HasPermission
            // refreshed. Whatever comes back, whether the same object or null, is set on the
            // activity before the workflow records the start.
            var currentActivityConfiguration = CurrentActivity.getConfiguration();
            if (currentActivityConfiguration != null)
            {
                var newActivityConfiguration = 
                    Workflow.GetActivityConfiguration(item, 
                        CurrentActivity.GetType(), 
                        currentActivityConfiguration);
                CurrentActivity.setConfiguration(newActivityConfiguration);
            }
            Workflow.WorkflowItemIsStarted(item, customerReportFileHandler);
        }

    }
}
