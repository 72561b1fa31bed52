namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

    /// <summary>
    ///     Activity to show at the end of the workflow and the end of the receiving inspection to perform the last steps.
    /// </summary>
    public abstract class ClosingStepsBaseActivity : BaseActivity
    {
        private readonly IClosingStepsList _closingStepsList;

        private readonly ICore _core;

        private readonly IDeviceCommunication _deviceCommunication;

        private IEnumerable<IChecklistItem> _items;

        private ClosingStepsActivityState _state;

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public override string Name
        {
            get { return Properties.AquariusText.ClosingStepsTitle; }
        }

        /// <summary>
        ///     Gets the item to display in the list.
        /// </summary>
        /// <value>The item list.</value>
        public IEnumerable<IChecklistItem> ItemList
        {
            get { return _items; }
        }

        /// <summary>
        ///     Gets the stage the activity is in.
        /// </summary>
        /// <value>The stage.</value>
        public ClosingStepsActivityState State
        {
            get { return _state; }
            set
            {
                // PropertyChanged is raised only on a real change; the view model relies on it to
                // refresh its dependent properties.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ClosingStepsBaseActivity" /> class.
        /// </summary>
        /// <param name="closingStepsList">The closing steps list.</param>
        /// <param name="core">The device core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <exception cref="ArgumentNullException">
        ///     closingStepsList
        ///     or
        ///     core
        ///     or
        ///     deviceCommunication
        /// </exception>
        public ClosingStepsBaseActivity(
            IClosingStepsList closingStepsList,
            ICore core,
            IDeviceCommunication deviceCommunication)
        {
            if (closingStepsList == null)
                throw new ArgumentNullException("closingStepsList");
            if (core == null)
                throw new ArgumentNullException("core");
            if (deviceCommunication == null)
                throw new ArgumentNullException("deviceCommunication");

            // Initialize members
            _closingStepsList = closingStepsList;
            _core = core;
            _deviceCommunication = deviceCommunication;
        }

        /// <summary>
        ///     Initializes when activity is loaded.
        /// </summary>
        /// <param name="cancellationToken">The cancellationToken.</param>
        /// <returns>Task of derived class.</returns>
        protected override Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Initialize is set first and Initialized after the checklist is assigned, so bound
            // views see the list only once it exists.
            State = ClosingStepsActivityState.Initialize;
            // The checklist is taken as a reference from the shared list object; it is not copied.
            _items = _closingStepsList.Checklist;
            State = ClosingStepsActivityState.Initialized;
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        ///     Continues to next activity.
        /// </summary>
        public virtual async void Proceed()
        {
            // The first call moves Initialized to Started and disconnects; the second call
            // completes the activity. Calls in any other state do nothing.
            switch (State)
            {
                case ClosingStepsActivityState.Initialized:
                    // Started is set before the await, so a second click during the disconnect
                    // already completes the activity.
                    State = ClosingStepsActivityState.Started;
                    try
                    {
                        // Switch to customer mode
                        if (_core.CoreState == CoreState.DeviceNotCommunicating)
                        {
                            await _deviceCommunication.DisconnectAsync(
                                CancellationTokenSource.Token);
                        }
                    }
                    catch
                    {
                    }
                    break;
                case ClosingStepsActivityState.Started:
                    Result = ExecutorResult.Continue;
                    RaiseCompleted();
                    break;
            }
        }
    }
}
