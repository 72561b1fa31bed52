/*
 * State machine for loading a software update file onto a connected device. Initialization
 * requires the core to be in MethodOrExecutor state and subscribes to core state changes;
 * activation then moves State to AwaitingFileName. OpenFile moves State to FileIsOpen, and each
 * Proceed call advances it: to load confirmation, then to AwaitingFinishLoadFile while the method
 * executor transfers the file, falling back if the transfer throws. If the core goes Offline
 * during that wait, State becomes ReadyToFinish, and the next Proceed sets Success and raises
 * completion. Every State change is announced, and the view model reacts to it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SwUpdate
{
    public class SwUpdateActivity : BaseActivity
    {
        /// <summary>
        /// None until activation; the view model shows an empty instruction for it and disables
        /// file selection.
        /// </summary>
        private LoadSoftwareState _state = LoadSoftwareState.None;
        protected readonly ILogger Logger = new Logger();
        public readonly ICore _core;
        public readonly IMethodExecutor _methodExecutor;

        private string _fileName;
        private string _contentType;

       
        public override string Name => PRIRONOR.Calralio.Properties.Text.FirmwareUpdateTitle;
        /// <summary>
        /// Error counter
        /// </summary>
        public int ErrorCounter { get; protected set; }
        /// <summary>
        /// State of the current activity
        /// </summary>
        public LoadSoftwareState State
        {
            get { return _state; }
            set
            {
                //if the new state is different than the current update all properties that depends on the state.
                if(value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("HasUnsavedData");
                }
            }
        }
        /// <summary>
        /// File name of the file where the new firmware resides
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                // The value is stored and announced before it is checked, so listeners see an
                // empty name even though the setter then throws.
                _fileName = value;
                RaisePropertyChanged("FileName");
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }
        /// <summary>
        /// The content type of the swu file.
        /// </summary>
        public string ContentType
        {
            get { return _contentType; }
            set
            {
                // Notifies only on an actual change.
                if (_contentType != value)
                {
                    _contentType = value;
                    RaisePropertyChanged("ContentType");
                }
            }
        }

        public SwUpdateActivity(ICore core, IMethodExecutor methodExecutor)
        {

            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (methodExecutor == null)
                throw new ArgumentNullException(nameof(methodExecutor));
            _methodExecutor = methodExecutor;
            _core = core;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The check comes before the subscription, so a rejected initialization leaves no
            // handler attached to the core.
            if (_core.CoreState != CoreState.MethodOrExecutor)
            {
                throw new ConnectionRequiredException();
            }


            _core.CoreStateChanged += CoreOnCoreStateChanged;

            await base.OnInitializeAsync(cancellationToken);
        }

        private void CoreOnCoreStateChanged(object sender, EventArgs e)
        {

            //If the core enters offline when the software load is awaiting update to finish, make it finish.
            if (_core.CoreState == CoreState.Offline && State == LoadSoftwareState.AwaitingFinishLoadFile)
            {
                State = LoadSoftwareState.ReadyToFinish;
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Awaits an already completed task, so the state change runs synchronously within
            // activation.
            await Task.FromResult(0);

            State = LoadSoftwareState.AwaitingFileName;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. Every state change up to the
        /// InitiatBackup await happens synchronously inside the call. Example: FileIsOpen becomes
        /// AwaitingLoadFileConfirmation, and the next call moves it to AwaitingFinishLoadFile and
        /// starts the transfer.
        /// </summary>
        public virtual async void Proceed()
        {
            await Task.FromResult(0);

            switch (State)
            {
                case LoadSoftwareState.FileIsOpen:
                    State = LoadSoftwareState.AwaitingLoadFileConfirmation;
                    break;
                case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
                    State = LoadSoftwareState.AwaitingFileName;
                    break;
                case LoadSoftwareState.AwaitingLoadFileConfirmation:

                    // State is set before the transfer starts, so the view shows the do-not-close
                    // instruction and disables Proceed while the transfer runs.
                    State = LoadSoftwareState.AwaitingFinishLoadFile;

                    try
                    {
                        // Uses the activity's own CancellationTokenSource; a cancellation surfaces
                        // as an exception in the catch below.
                        await _methodExecutor.InitiatBackup(CancellationTokenSource.Token, FileName);
                    }
                    catch (Exception)
                    {
                        // The transfer did not complete, so the flow returns to the load confirmation step.
                        if (State == LoadSoftwareState.AwaitingFinishLoadFile)
                        {
                            State = LoadSoftwareState.AwaitingLoadFileConfirmation;
                        }
                    }
                    break;
                case LoadSoftwareState.AwaitingFinishLoadFile:
                    // Only records success; State does not change and no completion is raised.
                    Result = ExecutorResult.Success;
                    break;
                case LoadSoftwareState.ReadyToFinish:
                    Result = ExecutorResult.Success;
                    RaiseCompleted();
                    break;
                case LoadSoftwareState.FileLoadedToDevice:
                    // Example: ErrorCounter 2 leads to LoadedWithWarnings and 0 leads to
                    // ReadyToFinish. This class never changes ErrorCounter from 0.
                    if (ErrorCounter > 0)
                    {
                        State = LoadSoftwareState.LoadedWithWarnings;
                    }
                    else
                    {
                        State = LoadSoftwareState.ReadyToFinish;
                    }
                    break;
            }
        }

        public virtual void OpenFile(string fileName)
        {

            // ContentType is cleared before validation, so even a rejected call resets it.
            ContentType = "";
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }

            // The file itself is not read here. In the view model, FileIsOpen immediately triggers
            // Proceed, which moves on to load confirmation.
            State = LoadSoftwareState.FileIsOpen;

        }
    }
}
