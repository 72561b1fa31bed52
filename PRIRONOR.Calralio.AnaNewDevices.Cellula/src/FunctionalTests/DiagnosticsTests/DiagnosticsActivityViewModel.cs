/*
 * Turns the diagnostics buttons into commands that call the activity's StartDiagnosticsJob with
 * indexes 1 to 5, and shows the matching instruction text. The activity runs each test through its
 * method executor and records the result. The activity's property changes come back through
 * ActivityOnPropertyChanged, which re-queries every command and refreshes Instruction. The view
 * model stores no test state of its own: TestIsRunning, NeedsDeviceGuiAttention and the checklist
 * State are all read from the activity when asked. Link and HasLink use a fixed document key
 * through the media manager.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests
{
  using System.ComponentModel;
  using PRIRONOR.Calralio.Activity.Checklist;
  using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
  using PRIRONOR.Calralio.Balance.Properties;
  using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
  using System.Threading.Tasks;
  using Prism.Commands;


    /// <summary>
    /// Exposes one command per diagnostic test, all blocked while any test runs.
    /// </summary>
    public class DiagnosticsActivityViewModel : ChecklistActivityViewModel
    {
        private readonly DiagnosticsActivity _activity;
        private readonly IMediaManager _mediaManager;
        public DelegateCommand LinkCommand { get; }
        /// <summary>
        /// Read through on each access; each job the activity starts sets it false before running,
        /// so the device-attention instruction appears only while it is true for another reason.
        /// </summary>
        private bool NeedsDeviceGuiAttention => _activity.NeedsDeviceGuiAttention;

        public DelegateCommand RunBatteryStateCheckAsyncCommand { get; }
        public DelegateCommand RunFanCheckAsyncCommand { get; }
        public DelegateCommand RunMemoryAailabilityCheckAsyncCommand { get; }
        public DelegateCommand RunMicroscopeSensorCheckAsyncCommand { get; }
        public DelegateCommand LightSourceCheckAsyncCommand { get; }

        /// <summary>
        /// Raises no change notification of its own; commands learn of changes only through the
        /// activity's PropertyChanged.
        /// </summary>
        public bool TestIsRunning => _activity.TestIsRunning;


        public DiagnosticsActivityViewModel(DiagnosticsActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            RunBatteryStateCheckAsyncCommand = new DelegateCommand
            (async () =>
                {
                    // DelegateCommand takes an Action, so this lambda is async void and Execute
                    // returns at the first await; repeat clicks are blocked because the activity
                    // sets TestIsRunning true before it awaits the executor.
                    await StartDiagnosticsJob(1);
                }, CanDo
            );

            RunFanCheckAsyncCommand = new DelegateCommand
            (async () =>
                {
                    await StartDiagnosticsJob(2);
                }, CanDo
            );

            RunMemoryAailabilityCheckAsyncCommand = new DelegateCommand
            (async () =>
                {
                    await StartDiagnosticsJob(3);
                }, CanDo
            );

            RunMicroscopeSensorCheckAsyncCommand = new DelegateCommand
            (async () =>
                {
                    await StartDiagnosticsJob(4);
                }, CanDo
            ); 
            LightSourceCheckAsyncCommand = new DelegateCommand
            (async () =>
                {
                    await StartDiagnosticsJob(5);
                }, CanDo
            );

            LinkCommand = new DelegateCommand(Link);

            // Never removed in this class; it is the only path that re-enables the commands once a
            // run ends.
            _activity.PropertyChanged += ActivityOnPropertyChanged;
        }

        

        /// <summary>
        /// Any activity property change re-queries every command, since CanDo and CanProceed read
        /// activity state.
        /// </summary>
        private void ActivityOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunBatteryStateCheckAsyncCommand.RaiseCanExecuteChanged();
            RunFanCheckAsyncCommand.RaiseCanExecuteChanged();
            RunMemoryAailabilityCheckAsyncCommand.RaiseCanExecuteChanged();
            RunMicroscopeSensorCheckAsyncCommand.RaiseCanExecuteChanged();
            LightSourceCheckAsyncCommand.RaiseCanExecuteChanged();
            LightSourceCheckAsyncCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(Instruction));
        }

        
        /// <summary>
        /// AreAllMandatoryTestsDone can change the activity State when standalone, so this query is
        /// not free of side effects.
        /// </summary>
        public override bool CanProceed()
        {
            // Example in a workflow: battery Pass, microscope sensor Fail and light source Pass
            // with no test running gives true; if any of the three is still N/A, it gives false.
            return (_activity.AreAllMandatoryTestsDone() && !TestIsRunning);
         
           
        }



        public override Style.Controls.Instruction Instruction
    {
      get
      {
        // A running test takes precedence over the checklist state, so the state switch below is
        // only reached when idle.
        if (_activity.TestIsRunning)
        {
          if (NeedsDeviceGuiAttention)
          {
            return new Style.Controls.Instruction(CellulaText.CheckAndTestInstruction, " ");
          }
          else
          {
            return new Style.Controls.Instruction(CellulaText.TestIsRunningWaitingForTheResult + "\r\n\r\n");
          }
        }
        else
        {
          // Every known state gives the same instruction; any other state throws when the binding
          // reads this property.
          switch (_activity.State)
          {
            case ChecklistActivityState.Initial:
            {
              return new Style.Controls.Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);
            }
              case ChecklistActivityState.Active:
                  {
                      return new Style.Controls.Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);

                  }
              case ChecklistActivityState.Reset:
                  {
                      return new Style.Controls.Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);

                  }
                  default:
              throw new ArgumentOutOfRangeException();
          }
        }
      }
    }


    private void Link()
    {

        // The key is passed as a literal string, not a looked-up value.
        _mediaManager.OpenDocument("CleaningSopDocumentNumber");

    }

    private bool CanDo()
 


    {
        // Shared by all five commands, so starting one disables every test button until the
        // activity clears TestIsRunning on finish, error, cancel or exception.
        return !TestIsRunning;
    }

        /// <summary>
        /// Swallows all exceptions, so a failed run leaves no trace here and skips the Proceed
        /// refresh.
        /// </summary>
        private async Task  StartDiagnosticsJob(int index)
        {
            try
            {
                await _activity.StartDiagnosticsJob(index);
                // Adds a Proceed refresh when the job's task completes, on top of the refreshes
                // driven by activity property changes.
                ProceedCommand.RaiseCanExecuteChanged();

            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Re-evaluated on each read and uses the same fixed key as Link, so the link is offered
        /// only when that document can be opened.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable("CleaningSopDocumentNumber");
    }

}
