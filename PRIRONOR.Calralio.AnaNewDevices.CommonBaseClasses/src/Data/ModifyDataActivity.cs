using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Class which sets a specific device property to a defined value.
    /// </summary>
    public abstract class ModifyDataActivity : BaseActivity
    {
        /// <summary>
        /// protected label name used in the record.
        /// </summary>
        protected virtual string RecordKeyLabelName { get; } = "Activities:New";

        /// <summary>
        /// The core
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// The record service
        /// </summary>
        private readonly IRecordService _recordService;

        /// <summary>
        /// The device communication
        /// </summary>
        protected readonly IDeviceCommunication DeviceCommunication;


        /// <summary>
        /// Property name (inside the popup header)
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public abstract string PropertyName { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name => "ModifyDataActivity";

        /// <summary>
        /// Gets the property address.
        /// </summary>
        /// <value>
        /// The property address.
        /// </value>
        protected abstract string PropertyAddress { get; }

        /// <summary>
        /// Gets the name of the key property.
        /// </summary>
        /// <value>
        /// The name of the key property.
        /// </value>
        protected abstract string RecordKeyPropertyName { get; }

        /// <summary>
        /// Gets the core.
        /// </summary>
        /// <value>
        /// The core.
        /// </value>
        protected ICore Core => _core;

        /// <summary>
        /// Indicates if there is unsaved data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUnsavedData => SingleStringProperty.HasUnsavedData;

        /// <summary>
        /// The _single string property
        /// </summary>
        private SingleStringBaseProperty _singleStringProperty;

        /// <summary>
        /// Indicates if value of the Single String Property is Integer  
        /// </summary>
        /// <value>
        ///   <c>true</c> if [value is integer]; otherwise, <c>false</c>.
        /// </value>
        protected bool ValueIsInteger { get; set; }

        /// <summary>
        /// Gets the single string property.
        /// </summary>
        /// <value>
        /// The single string property.
        /// </value>
        public SingleStringBaseProperty SingleStringProperty
        {
            get => _singleStringProperty;
            protected set
            {
                _singleStringProperty = value;
            }
        }

        /// <summary>
        /// The _state
        /// </summary>
        private ModifyDataState _state;

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public ModifyDataState State
        {
            get => _state;

            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyDataActivity"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="recordService">The record service.</param>
        /// <exception cref="System.ArgumentNullException">core
        /// or
        /// deviceCommunication
        /// or
        /// recordService</exception>
        public ModifyDataActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
        {
            // All three dependencies are checked here so that later calls never meet a null.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            _core = core;
            _recordService = recordService;
            DeviceCommunication = deviceCommunication;
        }

        /// <summary>
        /// Executed when our activity is started with Start.
        /// It should be used to request the necessary resources for our activity, for example by using a ServiceRequest.
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Check if core has a valid connection
            if (_core.CoreState != CoreState.Connected)
            {
                // Editing a device setting needs an active workflow connection; without one,
                // start-up stops at this point.
                throw new ConnectionRequiredException();
            }

            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Session execution.
        /// </summary>
        public virtual async void Execute()
        {
            // A second Proceed after a failure ends the activity instead of retrying the write.
            if (State == ModifyDataState.Error)
            {
                RaiseCompleted();
                return;
            }

            try
            {
                // Loading changes the instruction text and, through the state handler, disables
                // Proceed and Reset while the write runs.
                State = ModifyDataState.Loading;

                // Set property
                await SetPropertyValue(CancellationTokenSource.Token);

                await Task.CompletedTask;

                // The result and the record are set only after the device write succeeds, so a
                // failed write leaves no record.
                Result = ExecutorResult.Success;

                // create record
                CreateRecord();

                // set state for activity as finished
                this.State = ModifyDataState.Finished;
                RaiseCompleted();
            }
            catch (Exception)
            {
                // Show error message to user
                // Playback never executed
                this.Result = ExecutorResult.PlaybackError;
                // The exception is swallowed because this method is async void; with the Error
                // state the screen shows the failure instead.
                State = ModifyDataState.Error;
            }
        }

        protected virtual async Task SetPropertyValue(CancellationToken cancellationToken)
        {
            // Int32.Parse throws on text that is not an integer; Execute catches that and moves to
            // the Error state.
            if (ValueIsInteger)
            {
                await DeviceCommunication.SetProperty(
                cancellationToken, PropertyAddress, Int32.Parse(SingleStringProperty.NewValue));
            }
            else
            {
                await DeviceCommunication.SetProperty(
                cancellationToken, PropertyAddress, SingleStringProperty.NewValue);
            }
        }

        /// <summary>
        /// Prepares the Object for another Instance.
        /// </summary>
        public virtual void Reset() { }

        /// <summary>
        /// Creates the record.
        /// </summary>
        protected virtual void CreateRecord()
        {
            // The title is the property key and the single parameter is the value that was
            // written.
            FormattedResult content = new FormattedResult();
            content.AppendTitle(new Title() { Key = RecordKeyPropertyName });
            content.AppendParameter(new Parameter() { Key = RecordKeyLabelName, Value = SingleStringProperty.NewValue });

            // Make sure to start the record before appending the content.
            _recordService.StartRecord(GetType().FullName);

            // Append the content via the record service (Telling the record service everything needed to know for printing the record).
            _recordService.AppendPart(content);

            // Finish the record.
            _recordService.FinishRecord(null);
        }
    }
}
