namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;

    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Style.Controls;
    using PRIRONOR.Calralio.Properties;
    using PRIRONOR.Calralio.WorkflowBase.Properties;

    /// <summary>
    /// The view model for the <see cref="DefineNextStepsBaseActivity"/>.
    /// </summary>
    public abstract class DefineNextStepsBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// One logger is shared by all instances of the view model.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private readonly DefineNextStepsBaseActivity _activity;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefineNextStepsBaseActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">
        /// The activity.
        /// </param>
        public DefineNextStepsBaseActivityViewModel(DefineNextStepsBaseActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }

            this._activity = activity;
            // The view model subscribes here and never unsubscribes, so the activity keeps a
            // reference to it.
            this._activity.PropertyChanged += this._activity_PropertyChanged;
            // FinishOption is routed through RegisterProperty, so the FinishOption property below
            // reads from and writes to the activity's FinishOption.
            this.RegisterProperty<string>(this._activity, "FinishOption");

            this.ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed);
            // CanCheckAll ignores the option it is given and depends only on CanEdit.
            this.CheckAllCommand = new DelegateCommand<IChecklistItemOption>(this.CheckAll, CanCheckAll);
            this.CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

        /// <summary>
        /// Gets the name of this activity.
        /// </summary>
        public string Name
        {
            get
            {
                return this._activity.Name;
            }
        }

        /// <summary>
        /// Gets the checklist.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                return this._activity.Checklist;
            }
        }

        /// <summary>
        /// Gets the checklist options.
        /// </summary>
        public IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return this._activity.ChecklistOptions;
            }
        }

        /// <summary>
        /// Gets the cancel confirmation request.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Gets the command to proceed.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Gets the check all command.
        /// </summary>
        public DelegateCommand<IChecklistItemOption> CheckAllCommand { get; }

        /// <summary>
        /// Gets the finish option list.
        /// </summary>
        public IList<FinishTestOption> FinishOptionList
        {
            get
            {
                return this._activity.FinishOptionList;
            }
        }

        /// <summary>
        /// Gets the value indicating whether show finish option; otherwise, <see langword="false" />.
        /// </summary>
        public bool ShowFinishOption
        {
            get
            {
                // The finish option selector is shown only for Finish; FinishWithoutMaintenance
                // hides it.
                return (this._activity.EnumResult == NextStepResult.Finish);
            }
       }

        /// <summary>
        /// Gets the finish option.
        /// </summary>
        public FinishTestOption FinishOption
        {
            get
            {
                return this.GetProperty<FinishTestOption>("FinishOption");
            }

            set
            {
                this.SetProperty("FinishOption", value);
            }
        }

        /// <summary>
        /// Gets the label of the start/finish button.
        /// </summary>
        /// <value>The proceed label.</value>
        public string ProceedLabel
        {
            get
            {
                var state = this._activity.State;
                if (state == ChecklistActivityState.Ready)
                {
                    return Text.Start;
                }

               // Every state other than Ready shows the Finish label.
               return Text.Finish;
            }
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                // Only Ready and Checked do anything; in other states Proceed returns without any
                // action.
                switch (this._activity.State)
                {
                    case ChecklistActivityState.Ready:
                        await this._activity.StartAsync();
                        break;
                    case ChecklistActivityState.Checked:
                        await this._activity.Finish();
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                // Expected
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Gets the instruction.
        /// </summary>
        /// <value>The instruction.</value>
        public virtual Instruction Instruction 
        {
            get
            {
                switch (this._activity.State)
                {
                    case ChecklistActivityState.Ready:
                    case ChecklistActivityState.InProgress:
                    case ChecklistActivityState.Prepared:
                        return new Instruction(WorkflowBaseText.DefineNextStepsInstruction);
                    case ChecklistActivityState.Checked:
                    case ChecklistActivityState.Completed:
                        return new Instruction(WorkflowBaseText.FinishInstruction);
                    default:
                        // A state not listed here throws when the instruction is read.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has multiple items.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if this instance has multiple items; otherwise, <see langword="false" />.
        /// </value>
        public bool HasMultipleItems
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can edit.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if this instance can edit; otherwise, <see langword="false" />.
        /// </value>
        public virtual bool CanEdit
        {
            get
            {
                return this._activity.State == ChecklistActivityState.Prepared || this._activity.State == ChecklistActivityState.Checked;
            }
        }

        /// <summary>
        /// A function that decides if the proceed command can be executed
        /// </summary>
        /// <returns> Flag whether activity can be proceeded</returns>
        public virtual bool CanProceed()
        {
            // Finishing is additionally blocked while validation errors are present, for example
            // when a FinishOption value was rejected.
            return this._activity.State == ChecklistActivityState.Ready || (this._activity.State == ChecklistActivityState.Checked && !this.HasErrors);
        }

        /// <summary>
        /// Checks all.
        /// </summary>
        /// <param name="option">
        /// The option.
        /// </param>
        public void CheckAll(IChecklistItemOption option)
        {
            foreach (IChecklistItem item in this.Checklist)
            {
                // Single throws unless each item has exactly one option with the given name.
                var boolOption = item.Options.Single(o => o.Name == option.Name);
                boolOption.IsChecked = true;
            }
        }

        /// <summary>
        /// Returns a value indicating whether all options can be checked.
        /// </summary>
        /// <param name="option">
        /// The option.
        /// </param>
        /// <returns>
        /// A value indicating whether all options can be checked.
        /// </returns>
        public bool CanCheckAll(IChecklistItemOption option)
        {
            return this.CanEdit;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the _activity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name means that all properties have changed, so every dependent
            // property is refreshed.
            if (e.PropertyName == "State" || e.PropertyName == string.Empty)
            {
                this.RaisePropertyChanged("Instruction");
                this.RaisePropertyChanged("ProceedLabel");
                this.RaisePropertyChanged("CanEdit");
                // CanProceed depends on State, so the command must be re-queried whenever State
                // changes.
                this.ProceedCommand.RaiseCanExecuteChanged();
                this.CheckAllCommand.RaiseCanExecuteChanged();
            }

            if (e.PropertyName == "Checklist" || e.PropertyName == string.Empty)
            {
                this.RaisePropertyChanged("Checklist");
            }

            // ShowFinishOption depends on EnumResult, so it is raised whenever EnumResult changes.
            if (e.PropertyName == "EnumResult")
            {
                this.RaisePropertyChanged("ShowFinishOption");
            }
        }
    }
}
