namespace PRIRONOR.Calralio.WorkflowBase.Report
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
    using PRIRONOR.Calralio.Record;
    using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
    using Workflow = PRIRONOR.Calralio.Workflow;

    /// <summary>
    ///  The report workflow base class.
    /// </summary>
    public abstract class ReportBaseExecutable : Workflow.WorkflowExecutable
    {
        private bool _canFinish;
        private bool _isSuspended;
        private bool _hasChecksumError;
        /// <summary>
        /// Sub-workflows are added and removed through ActiveSubWorkflows; they count toward
        /// HasUnsavedData and take over the start check for their own items.
        /// </summary>
        private readonly System.Collections.Generic.List<Workflow.IWorkflow> _activeSubWorkflows = new System.Collections.Generic.List<Workflow.IWorkflow>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportBaseExecutable" /> class.
        /// </summary>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        /// <param name="recordService">The record service.</param>
        public ReportBaseExecutable(ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(recordService)
        {
            this.CustomerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Gets the type of the report.
        /// </summary>
        /// <value>
        /// The type of the report.
        /// </value>
        protected abstract TypeOfReport TypeOfReport { get; }

        /// <summary>
        /// Gets the customer report file handler.
        /// </summary>
        /// <value>
        /// The customer report file handler.
        /// </value>
        protected ICustomerReportFileHandler CustomerReportFileHandler { get; }

        /// <summary>
        /// Gets the active sub workflows.
        /// </summary>
        /// <value>
        /// The active sub workflows.
        /// </value>
        protected System.Collections.Generic.List<Workflow.IWorkflow> ActiveSubWorkflows
        {
            get
            {
                return this._activeSubWorkflows;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can finish.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance can finish; otherwise, <see langword="false" />.
        /// </value>
        public override bool CanFinish
        {
            // The setter raises PropertyChanged only on a real change, so bound commands are not
            // re-queried for repeated assignments of the same value.
            get { return this._canFinish; }
            protected set
            {
                if (value != this._canFinish)
                {
                    this._canFinish = value;
                    this.RaisePropertyChanged("CanFinish");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is suspended.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if this instance is suspended; otherwise, <see langword="false" />.
        /// </value>
        public bool IsSuspended
        {
            get
            {
                return this._isSuspended;
            }

            protected set
            {
                if (value == this._isSuspended)
                {
                    return;
                }

                this._isSuspended = value;
                this.RaisePropertyChanged("IsSuspended");
            }
        }

        /// <summary>
        /// Gets value indicating whether s report has an checksum error.
        /// </summary>
        public bool HasChecksumError
        {
            get
            {
                return this._hasChecksumError;
            }

            protected set
            {
                if (value == this._hasChecksumError) return;
                this._hasChecksumError = value;
                this.RaisePropertyChanged("HasChecksumError");
            }
        }

        /// <summary>
        /// Gets the upcoming chapters.
        /// </summary>
        /// <value>
        /// The upcoming chapters.
        /// </value>
        public ObservableCollection<string> UpcomingChapters { get; } = new ObservableCollection<string>();

        /// <summary>
        /// This function handles PropertyChanged events from the execute workflows.
        ///   It is important to do this as the commands in the interface must reflect the correct state of the steps.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void Workflow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These events are re-raised under this instance's name so that commands bound to the
            // parent workflow refresh when a sub-workflow changes.
            if (e.PropertyName == "CanFinish")
            {
                this.RaisePropertyChanged("CanFinish");
            }

            if (e.PropertyName == "CanStartItem")
            {
                this.RaisePropertyChanged("CanStartItem");
            }

            if (e.PropertyName == "HasUnsavedData")
            {
                this.RaisePropertyChanged("HasUnsavedData");
            }

            // A change of State can change the result of CanBack, so CanBack is re-raised with it.
            if (e.PropertyName == "State")
            {
                this.RaisePropertyChanged("CanBack");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has unsaved data.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance has unsaved data; otherwise, <see langword="false" />.
        /// </value>
        public override bool HasUnsavedData
        {
            get
            {
                // Data counts as unsaved as soon as any item has a final result, Succeeded or
                // Failed, or any active sub-workflow reports unsaved data.
                var report = false;
                foreach (var chapter in this.Chapters)
                {
                    report |= chapter.Items.Any(
                        item => item.Result == ExecutorResult.Succeeded || item.Result == ExecutorResult.Failed);
                }

                report |= this._activeSubWorkflows.Any(workflow => workflow.HasUnsavedData);

                return report;
            }
        }

        /// <summary>
        /// Queries whether an item can be started.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>A value indicating whether an item can be started.</returns>
        public override bool CanStartItem(Workflow.IWorkflowItem item)
        {
            // Once the report can finish, no further item may be started.
            if (this.CanFinish)
            {
                return false;
            }

            // An item that belongs to an active sub-workflow is decided by that sub-workflow; the
            // first sub-workflow whose chapters contain the item wins.
            foreach (var workflow in this._activeSubWorkflows)
            {
                if (workflow.Chapters.Any(chapter => chapter.Items.Contains(item)))
                {
                    return workflow.CanStartItem(item);
                }
            }

            // Otherwise only items of the last chapter can be started; Last throws if there are no
            // chapters.
            return this.Chapters.Last().Items.Contains(item);
        }

        /// <summary>
        /// Handles the Completed event of the dashboard.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void DashBoard_Completed(object sender, EventArgs e)
        {
            // A suspended report keeps its customer report file so it can be resumed later; a
            // report that is not suspended deletes its file when the dashboard completes.
            if (!this.IsSuspended)
            {
                this.CustomerReportFileHandler.DeleteFile(this.TypeOfReport);
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public override async Task CancelAsync()
        {
            // The file is deleted before the base cancel runs, so it is removed even if the base
            // cancel throws.
            this.CustomerReportFileHandler.DeleteFile(this.TypeOfReport);
            await base.CancelAsync();
        }

        /// <summary>
        /// Sets the IsOpen property of the chapter elements to false
        /// </summary>
        /// <param name="workflow">Subworkflow</param>
        protected void CloseChaptersForWorkflow(Workflow.IWorkflow workflow)
        {
            foreach (var chapter in this.Chapters)
            {
                // Only chapters that the sub-workflow also holds are closed; other chapters keep
                // their IsOpen state.
                if (workflow.Chapters.Contains(chapter))
                {
                    chapter.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Check if user can switch to previous chapter 
        /// </summary>
        /// <remarks> If current activity is instance of CreateRecordActivity we look at a flag in the activity instead.
        /// The reason being, in CreateRecordActivity we delay index increment, because you can't cancel after the save.
        /// After that user create required number of record (one), this.CurrentActivityIndex has been incremented by 1
        /// and the check for BaseActivity interface fails.
        /// </remarks>
        public override bool CanBack
        {
            get
            {
                return this.CanCurrentActivityBack();
            } 
        }

        private bool CanCurrentActivityBack()
        {
            // Chek is out current activity create-record activity.
            if (this.CurrentActivity.GetType().IsSubclassOf(typeof(CreateRecordBaseActivity)))
            {
                return ((CreateRecordBaseActivity)this.CurrentActivity).CanCancel;
            }
            else
            {
                return base.CanBack;
            }

        }

        public override void StartItem(Workflow.IWorkflowItem item)
        {
            base.StartItem(item);

            // The file handler is passed on after base.StartItem has set the new CurrentActivity;
            // activities that do not implement IReportActivity get no handler.
            var reportActivity = this.CurrentActivity as IReportActivity;
            if (reportActivity != null)
            {
                reportActivity.SetCustomerReportFileHandler(this.CustomerReportFileHandler);
            }
        }
    }
}
