/*
 * Runs a checklist step in which the user picks one next step for the workflow and, for the Finish
 * step, a finish option. Checking an item's single option reaches Item_PropertyChanged, which
 * unchecks the previous choice and sets EnumResult from the item. EnumResult and FinishOption both
 * feed UpdateState, which moves the activity between Prepared and Checked. Finish runs only in
 * Checked state. It writes an evaluation section, marks the activity Completed, writes a
 * workflow-control section for the chosen step through the customer report file handler, and
 * raises Completed.
 */
namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;

    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
    using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
    using PRIRONOR.Calralio.Record;
    using PRIRONOR.Calralio.WorkflowBase.Properties;

    /// <summary>
    /// The define next steps base activity.
    /// </summary>
    public abstract class DefineNextStepsBaseActivity : ChecklistActivity
    {
        private readonly IDefineNextStepsList _stepsList;
        /// <summary>
        /// Holds the items taken at the last reset; it is null until OnReset runs, and Checklist
        /// returns it as is.
        /// </summary>
        private IEnumerable<IChecklistItem> _items;
        /// <summary>
        /// Lists every FinishTestOption value, including the default one, which UpdateState treats
        /// as no choice for the Finish step.
        /// </summary>
        private IList<FinishTestOption> _finishOptionList = Enum.GetValues(typeof(FinishTestOption)).Cast<FinishTestOption>().ToList();
        /// <summary>
        /// The item chosen last; only its first option is cleared when another item gets checked.
        /// </summary>
        private IChecklistItem _selectedOption;
        private NextStepResult _enumResult;
        private FinishTestOption _finishOption;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefineNextStepsBaseActivity"/> class.
        /// </summary>
        /// <param name="recordService">
        /// The record service.
        /// </param>
        /// <param name="defineNextStepsList"></param>
        /// <param name="customerReportFileHandler">
        /// The customer Report File Handler.
        /// </param>
        public DefineNextStepsBaseActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, ICustomerReportFileHandler customerReportFileHandler)
            : base(ChecklistActivityState.Prepared, recordService)
        {
            // The base is constructed in Prepared state, so Finish cannot run until a selection
            // brings UpdateState to Checked.
            this._stepsList = defineNextStepsList;
            this._customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                return WorkflowBaseText.DefineNextStepsTitle;
            }
        }

        /// <summary>
        /// Gets the checklist.
        /// </summary>
        /// <value>
        /// The checklist.
        /// </value>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                return this._items;
            }
        }

        /// <summary>
        /// Gets the checklist options.
        /// </summary>
        /// <value>
        /// The checklist options.
        /// </value>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                // Calls CreateOptions on every read, so each access returns a new array of option
                // objects.
                return this._stepsList.CreateOptions();
            }
        }

        /// <summary>
        /// Gets the finish test option list.
        /// </summary>
        public IList<FinishTestOption> FinishOptionList
        {
            get
            {
                return this._finishOptionList;
            }
        }

        /// <summary>
        /// Gets the <see cref="NextStepResult"/>.
        /// </summary>
        /// <value>The result.</value>
        public NextStepResult EnumResult
        {
            get
            {
                return this._enumResult;
            }

            private set
            {
                // Raises the event and recomputes State even when the value is unchanged.
                this._enumResult = value;
                this.RaisePropertyChanged("EnumResult");
                UpdateState();
            }
        }

        /// <summary>
        /// Gets the <see cref="FinishOption"/>.
        /// </summary>
        /// <value>The result.</value>
        public FinishTestOption FinishOption
        {
            get
            {
                return this._finishOption;
            }

            set
            {
                if (value != this._finishOption)
                {
                    this._finishOption = value;
                    this.RaisePropertyChanged("FinishOption");
                    // Recomputed because, with EnumResult Finish, picking a non-default option
                    // moves State to Checked, and returning to the default moves it back to
                    // Prepared.
                    UpdateState();
                }
            }            
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        protected override void OnReset()
        {
            // Taken before base.OnReset. With DefineNextStepsBaseList, each read of Checklist
            // builds new, unchecked items.
            this._items = this._stepsList.Checklist;
            base.OnReset();
        }

        /// <summary>
        /// A function that is called by the item being PropertyChanged
        /// </summary>
        /// <remarks>
        ///   In this case: no matter if we cannot determine why the item has changed - it might be the result.
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unchecks the previous choice first, so the search below finds the newly checked item
            // rather than the earlier one. This makes the items behave like a single-choice group.
            if (this._selectedOption != null)
            {
                this._selectedOption.Options.First().IsChecked = false;
            }

            // Looks only at each item's first option, matching the single option CreateOptions
            // supplies. If nothing is checked, EnumResult and _selectedOption keep their previous
            // values.
            var activeItem = this.Checklist.FirstOrDefault(item => @item.Options.First().IsChecked);

            if (activeItem != null)
            {
                this._selectedOption = activeItem;
                // Requires each checklist item to be a DefineNextStepsItem; any other item type
                // throws InvalidCastException here.
                EnumResult = ((DefineNextStepsItem)activeItem).RelatedEnumResult;
            }
        }

        public override Task Finish()
        {
            // Checked means UpdateState accepted the current selection; finishing in any other
            // state throws.
            if (this.State != ChecklistActivityState.Checked)
            {
                throw new InvalidOperationException();
            }

            this.Result = ExecutorResult.Succeeded;

            // Runs before State becomes Completed, so the evaluation section is written to the
            // report file before the workflow-control section added below.
            PerformAdditionalTaskBeforeCreatingCustomerReportEntry();

            this.State = ChecklistActivityState.Completed;
            
            CreateCustomerReportEntry();

            this.RaiseCompleted();
            // All work is synchronous, so the returned task is already complete.
            return Task.FromResult(0);
        }

        private void CreateCustomerReportEntry()
        {
            // Finish and FinishWithoutMaintenance both write a FinishReport section with the
            // FinishOption text. For FinishWithoutMaintenance this can be the default option,
            // because UpdateState does not require a choice for that step.
            Section section;
            switch (this.EnumResult)
            {
                case NextStepResult.Suspend:
                    section = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.Suspend.ToString());
                    // Records the local time of suspension with four fractional-second digits,
                    // using the given XmlConvert pattern.
                    string sAddedTime = XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss.ffff");

                    ICustomerReportItem child = new Text("TimeStamp", sAddedTime);
                    section.addChild(ref child);
                    break;

                case NextStepResult.Finish:
                    section = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.FinishReport.ToString());

                    ICustomerReportItem child2 = new Text("FinishOption", this.FinishOption.ToString());
                    section.addChild(ref child2);
                    break;

                case NextStepResult.Continue:
                    section = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.ContinueFlow.ToString());
                    break;

                case NextStepResult.RepeatAdjustment:
                    section = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.Repeat.ToString()); 
                    break;

                case NextStepResult.FinishWithoutMaintenance:
                    section = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.FinishReport.ToString());

                    ICustomerReportItem child3 = new Text("FinishOption", this.FinishOption.ToString());
                    section.addChild(ref child3);
                    break;

                default:
                    // Any other result, such as None, leaves the report file without a
                    // workflow-control section.
                    return;
            }

            this._customerReportFileHandler.AddDataToFile(section);

        }

        private void UpdateState()
        {
            switch (EnumResult)
            {
                case NextStepResult.Suspend:
                case NextStepResult.Continue:
                case NextStepResult.RepeatAdjustment:
                    this.State = ChecklistActivityState.Checked;
                    break;
                case NextStepResult.Finish:
                    // A Finish choice counts only once a non-default FinishOption is set; the
                    // FinishOption setter calls UpdateState again whenever it changes.
                    this.State = FinishOption != default(FinishTestOption)
                           ? ChecklistActivityState.Checked : ChecklistActivityState.Prepared;
                    break;
                case NextStepResult.FinishWithoutMaintenance:
                    this.State = ChecklistActivityState.Checked;
                    break;
                default:
                    // Covers None and any unlisted value, keeping Finish unavailable.
                    this.State = ChecklistActivityState.Prepared;
                    break;
            }
        }

        /// <summary>
        /// Performs the additional task before creating customer report entry.
        /// </summary>
        protected virtual void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            // Virtual so subclasses can write a different evaluation section; this default records
            // StepContinue whatever step was chosen.
            var section = new Section(TypeOfControl.NextStepsEvaluation.ToString(),
                                      TypeOfDataControl.StepContinue.ToString());
            this._customerReportFileHandler.AddDataToFile(section);
        }
    }
}
