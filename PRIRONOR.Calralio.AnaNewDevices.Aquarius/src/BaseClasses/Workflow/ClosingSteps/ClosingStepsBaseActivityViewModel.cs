namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Prism.Commands;
    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    ///     ViewModel for the closing steps activity.
    /// </summary>
    public class ClosingStepsBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name
        {
            get { return Activity.Name; }
        }

        /// <summary>
        ///     Gets the item list.
        /// </summary>
        /// <value>
        ///     The item list.
        /// </value>
        public IEnumerable<IChecklistItem> ItemList
        {
            get { return Activity.ItemList; }
        }

        /// <summary>
        ///     Gets the proceed command.
        /// </summary>
        /// <value>
        ///     The proceed command.
        /// </value>
        public DelegateCommand ProceedCommand { get; private set; }

        /// <summary>
        ///     Gets the activity.
        /// </summary>
        /// <value>
        ///     The activity.
        /// </value>
        protected ClosingStepsBaseActivity Activity { get; private set; }

        /// <summary>
        ///     Gets the instruction.
        /// </summary>
        /// <value>The instruction.</value>
        public virtual Instruction Instruction
        {
            get
            {
                // Initialize and Initialized show the start prompt; every later state shows the
                // finishing prompt.
                switch (Activity.State)
                {
                    case ClosingStepsActivityState.Initialize:
                    case ClosingStepsActivityState.Initialized:
                        return new Instruction(
                            Properties.AquariusText.ClickStartToStartFinalSteps,
                            Properties.AquariusText.TheInstrumentWillDisconnectAndSwitchToCustomerMode);
                    default:
                        return new Instruction(
                            Properties.AquariusText.FinishMaintenanceAsDescribed,
                            Properties.AquariusText.ConfirmFinalSteps);
                }
            }
        }

        /// <summary>
        ///     Gets the start label.
        /// </summary>
        /// <value>The start label.</value>
        public virtual string ProceedLabel
        {
            get
            {
                // The label follows the same state split as Instruction, so that button and text
                // always agree.
                switch (Activity.State)
                {
                    case ClosingStepsActivityState.Initialize:
                    case ClosingStepsActivityState.Initialized:
                        return Properties.AquariusText.Start;
                    default:
                        return Properties.AquariusText.Finish;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether [show item list].
        /// </summary>
        /// <value><c>true</c> if [show item list]; otherwise, <c>false</c>.</value>
        public bool ShowItemList
        {
            get
            {
                // The checklist is shown only while the activity is in Started.
                return Activity.State == ClosingStepsActivityState.Started;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ClosingStepsBaseActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public ClosingStepsBaseActivityViewModel(ClosingStepsBaseActivity activity)
        {
            Activity = activity;
            // The subscription is never removed, so the activity keeps this view model alive for
            // as long as the activity lives.
            Activity.PropertyChanged += Activity_PropertyChanged;
            // The command has no CanExecute, so it is always enabled; Proceed decides by state
            // what a click does.
            ProceedCommand = new DelegateCommand(Proceed);
        }

        /// <summary>
        ///     Handles the PropertyChanged event of the Activity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // if stage changed
            if (e.PropertyName == "State")
            {
                // These three properties are computed from Activity.State, so each State change
                // must announce all of them to the bindings.
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("ShowItemList");
            }
        }

        /// <summary>
        ///     Proceed to next workflow activity.
        /// </summary>
        public void Proceed()
        {
            // Returns before any disconnect completes, because the activity's Proceed is async
            // void.
            Activity.Proceed();
        }
    }
}
