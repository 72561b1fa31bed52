/*
 * Drives a firmware update for a connected device as a state machine that Proceed moves forward.
 * Initialization needs the core to be in CommonReady and subscribes to core state changes.
 * Activation asks for a file, OpenFile moves to FileIsOpen, and later Proceed calls ask for
 * confirmation, pass FileName to the executor's InitiatBackup, and then wait. A core disconnect
 * during AwaitingFinishLoadFile lets the next Proceed finish the activity. Every transition is
 * published through property-change notifications.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.StartG5SwUpdate
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using PRIRONOR.Calralio.Activity;
  using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
  using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Properties;

    public class StartG5SwUpdateActivity : BaseActivity
  {
    /// <summary>
    /// Stays at None until activation, and every transition goes through the State setter so that
    /// listeners are told.
    /// </summary>
    private LoadSoftwareState _state = LoadSoftwareState.None;
    public readonly ICore _core;   
    public readonly IMethodExecutor _methodExecutor;    
    protected readonly ILogger Logger = new Logger();
        private string _fileName;
        private string _contentType;
        public override string Name
    {
      get
      {
        return Text.FirmwareUpdateTitle;
      }
    }
    /// <summary>
    /// Only Proceed reads it, in FileLoadedToDevice, where any count above zero leads to
    /// LoadedWithWarnings instead of ReadyToFinish; nothing in this class assigns it.
    /// </summary>
    public int ErrorCounter { get; protected set; }

    public LoadSoftwareState State
    {
      get
      {
        return _state;
      }

      set
      {
        // Setting the current value again does nothing, so bound views get no duplicate State or
        // HasUnsavedData notifications.
        if (value != _state)
        {
          _state = value;
          this.RaisePropertyChanged();
          this.RaisePropertyChanged("HasUnsavedData");
        }
      }
    }
    public string FileName
    {
        get
        {
            return _fileName;
        }

        set
        {
            _fileName = value;
            this.RaisePropertyChanged();
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }
        }
    }

    public string ContentType
    {
        get
        {
            return _contentType;
        }

        set
        {
          if (_contentType != value)
          {
            _contentType = value;
            this.RaisePropertyChanged();
          }
        }
    }

        public StartG5SwUpdateActivity(ICore core, IMethodExecutor methodExecutor)
        {
            // Both dependencies are required, and a null for either one stops construction with
            // ArgumentNullException.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (methodExecutor == null)
            {
                throw new ArgumentNullException(nameof(methodExecutor));
            }
            _methodExecutor = methodExecutor;
            _core = core;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Fails with ConnectionRequiredException unless the core is in CommonReady, and the
            // state handler is attached only after this check passes.
            if (_core.CoreState != CoreState.CommonReady)
            {
                throw new ConnectionRequiredException();
            }
            _core.CoreStateChanged += CoreOnCoreStateChanged;
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// A disconnect while the update runs is taken as the device restarting, so the next
        /// Proceed completes the activity with a Pass result.
        /// </summary>
        private void CoreOnCoreStateChanged(object sender, EventArgs e)
        {
            if (_core.CoreState == CoreState.Disconnected && State == LoadSoftwareState.AwaitingFinishLoadFile)
            {
                State = LoadSoftwareState.ReadyToFinish;
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {

            await Task.FromResult(0);
            // Activation always starts the flow again at the file-selection step.
            State = LoadSoftwareState.AwaitingFileName;


    }

        /// <summary>
        /// async void: callers cannot await this, so an exception from InitiatBackup is caught
        /// here and leaves the state at AwaitingLoadFileConfirmation.
        /// </summary>
        public virtual async void Proceed()
    {
      await Task.FromResult(0);
      // Each call moves at most one step; states not listed here, such as None, AwaitingFileName
      // or LoadedWithWarnings, leave everything unchanged.
      switch (State)
      {

          case LoadSoftwareState.FileIsOpen:
              State = LoadSoftwareState.AwaitingLoadFileConfirmation;
              break;
                case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
                    State = LoadSoftwareState.AwaitingFileName;
                    break;
                case LoadSoftwareState.AwaitingLoadFileConfirmation:
                    try
                    {
                        // FileName must already be set when the confirming Proceed runs; the
                        // activity's own cancellation token is passed along with it.
                        await _methodExecutor.InitiatBackup(CancellationTokenSource.Token, FileName);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    State = LoadSoftwareState.AwaitingFinishLoadFile;
                    break;
                case LoadSoftwareState.AwaitingFinishLoadFile:
                    // Sets the result without completing; completion waits until a disconnect
                    // moves the state to ReadyToFinish and Proceed runs again.
                    Result = ExecutorResult.Pass;
                    break;
                case LoadSoftwareState.ReadyToFinish:
                    Result = ExecutorResult.Pass;
                    RaiseCompleted();
                    break;
                // With ErrorCounter at 0 the state goes to ReadyToFinish, so one more Proceed
                // completes with Pass; with 2 it goes to LoadedWithWarnings.
                case LoadSoftwareState.FileLoadedToDevice:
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

        /// <summary>
        /// Clears ContentType, throws ArgumentException on a null or empty name, and then enters
        /// FileIsOpen so the next Proceed asks for load confirmation.
        /// </summary>
        public virtual void OpenFile(string fileName)
        {
            ContentType = "";
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }
            State = LoadSoftwareState.FileIsOpen;
        }   
  }
}
