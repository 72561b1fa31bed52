/*
 * Connects the interface test activity to six test buttons, a document link and the instruction
 * text. Each command calls StartInterfaceJob with its index and is enabled only while no test
 * runs. Every property change on the activity re-queries all command states, including Proceed,
 * and raises Instruction. This keeps the buttons and text in step with TestIsRunning. Proceeding
 * requires the mandatory tests to be done and no test to be running.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Instruction = PRIRONOR.Calralio.Style.Controls.Instruction;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests
{
    public class InterfaceTestsActivityViewModel : ChecklistActivityViewModel
    {
        private readonly InterfaceTestsActivity _activity;
        private readonly IMediaManager _mediaManager;

        #region Implementation of ICheckListItemViewModel

        /// <summary>
        /// Reads through to the activity; no change notification for this name is raised here, only
        /// command states and Instruction are refreshed.
        /// </summary>
        public bool TestIsRunning
        {
            get { return _activity.TestIsRunning; }
        }

        private bool NeedsDeviceGuiAttention
        {
            get { return _activity.NeedsDeviceGuiAttention; }
        }

        public DelegateCommand LinkCommand { get; }

        public DelegateCommand RunUsbcPortTestAsyncCommand { get; }

        public DelegateCommand RunWifiModuleTestAsyncCommand { get; }

        public DelegateCommand RunRfIdReaderTestAsyncCommand { get; }

        public DelegateCommand RunAdapterDetectionTestAsyncCommand { get; }

        public DelegateCommand RunSampleCarrierDetectionTestAsyncCommand { get; }

        public DelegateCommand RunMicroscopeSensorCleanlinessTestAsyncCommand { get; }

        public InterfaceTestsActivityViewModel(InterfaceTestsActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // Each command runs an async lambda, so Execute returns at the first await while the
            // test continues.
            RunUsbcPortTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(1);
            }, CanDo);
            RunWifiModuleTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(2);
            }, CanDo);
            RunRfIdReaderTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(3);
            }, CanDo);
            RunAdapterDetectionTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(4);
            }, CanDo);
            RunSampleCarrierDetectionTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(5);
            }, CanDo);
            RunMicroscopeSensorCleanlinessTestAsyncCommand = new DelegateCommand(async () =>
            {
                await StartInterfaceJob(6);
            }, CanDo);

            // LinkCommand has no CanExecute predicate, so it stays enabled while a test runs.
            LinkCommand = new DelegateCommand(Link);
            _activity.PropertyChanged += ActivityOnPropertyChanged;
        }

        /// <summary>
        /// Reacts to every property name, not just TestIsRunning, so any activity notification
        /// refreshes all commands and the instruction.
        /// </summary>
        private void ActivityOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunUsbcPortTestAsyncCommand.RaiseCanExecuteChanged();
            RunWifiModuleTestAsyncCommand.RaiseCanExecuteChanged();
            RunRfIdReaderTestAsyncCommand.RaiseCanExecuteChanged();
            RunAdapterDetectionTestAsyncCommand.RaiseCanExecuteChanged();
            RunSampleCarrierDetectionTestAsyncCommand.RaiseCanExecuteChanged();
            RunMicroscopeSensorCleanlinessTestAsyncCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Instruction");
        }

        public override bool CanProceed()
        {
            // Outside a workflow, AreAllMandatoryTestsDone also sets the activity state to Passed
            // whenever this is queried.
            return _activity.AreAllMandatoryTestsDone() && !TestIsRunning;
        }

        public override Instruction Instruction
        {
            get
            {
                // While a test runs, tests that need attention at the device show the
                // check-and-test text, and the others show the waiting text.
                if (_activity.TestIsRunning)
                {
                    if (NeedsDeviceGuiAttention)
                    {
                        return new Instruction(CellulaText.CheckAndTestInstruction, "");
                    }
                    return new Instruction(CellulaText.TestIsRunningWaitingForTheResult, "\r");
                }

                // All three handled states give the same instruction; any other state throws.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Started:
                        return new Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);
                    case ChecklistActivityState.Passed:
                        return new Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);
                    case ChecklistActivityState.Failed:
                        return new Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void Link()
        {
            // Uses the same document key that HasLink checks for availability.
            _mediaManager.OpenDocument("CleaningSopDocumentNumber");
        }

        private bool CanDo()
        {
            return !TestIsRunning;
        }

        /// <summary>
        /// StartInterfaceTestJob catches its own exceptions, so this catch only covers what escapes
        /// it. Proceed is re-queried after a run ends.
        /// </summary>
        private async Task StartInterfaceJob(int index)
        {
            try
            {
                await _activity.StartInterfaceTestJob(index);
                //update button state 
                ProceedCommand.RaiseCanExecuteChanged();
            }
            catch (Exception)
            {
                //We don't have to handle, this is done by Activity
            }
        }

        /// <summary>
        /// Queried on each read, with no change notification raised for it.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable("CleaningSopDocumentNumber");
        #endregion
    }
}
