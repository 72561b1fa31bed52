/*
 * Provides three commands that each start one concentration test on the activity, a command that
 * opens the work instruction document, and read-through access to the activity's running flag,
 * slide data and results. None of the properties hold state of their own, because each forwards to
 * the activity. Every PropertyChanged from the activity re-evaluates the commands and re-raises
 * the bound properties, so the test buttons, proceed button, instruction and result grid follow
 * the activity.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides
{
    /// <summary>
    /// One command per concentration test, all blocked while a test runs, and the slide data and
    /// repetition results of the last run for the result grid.
    /// </summary>
    public class TestWithSlidesActivityViewModel : ChecklistActivityViewModel
    {
        private readonly TestWithSlidesActivity _activity;
        private readonly IMediaManager _mediaManager;

        public TestWithSlidesActivityViewModel(TestWithSlidesActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // CanDo is evaluated only when RaiseCanExecuteChanged is called, so the buttons turn
            // off and on through ActivityOnPropertyChanged, not through the await itself.
            RunConcentration1TestCommand = new DelegateCommand(async () => await StartConcentrationJob(CellulaTest.Concentration_1_Test), CanDo);
            RunConcentration2TestCommand = new DelegateCommand(async () => await StartConcentrationJob(CellulaTest.Concentration_2_Test), CanDo);
            RunConcentration3TestCommand = new DelegateCommand(async () => await StartConcentrationJob(CellulaTest.Concentration_3_Test), CanDo);
            LinkCommand = new DelegateCommand(Link);
            // Without this subscription the forwarding properties below would never notify the
            // view, since they raise nothing on their own.
            _activity.PropertyChanged += ActivityOnPropertyChanged;
        }

        public DelegateCommand RunConcentration1TestCommand { get; }

        public DelegateCommand RunConcentration2TestCommand { get; }

        public DelegateCommand RunConcentration3TestCommand { get; }

        public DelegateCommand LinkCommand { get; }

        /// <summary>
        /// No backing field: the value is read from the activity each time, and it is announced to
        /// the view by ActivityOnPropertyChanged.
        /// </summary>
        public bool TestIsRunning => _activity.TestIsRunning;

        public ObservableCollection<ISlideTestData> SlideTestDataCollection => _activity.SlideTestDataCollection;

        public ObservableCollection<ISlideTestResults> SlideTestResultsCollection => _activity.SlideTestResultsCollection;

        /// <summary>
        /// True once a run has given results to show.
        /// </summary>
        public bool HasResults => _activity.SlideTestResultsCollection.Count > 0;

        /// <summary>
        /// ActivityOnPropertyChanged does not re-raise this, so it is not re-announced when the
        /// activity changes.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable("PerformanceVerificationWorkInstructionNumber");

        public override bool CanProceed()
        {
            // Both conditions are needed, so proceeding is blocked while a test runs even after
            // all mandatory tests are done.
            return _activity.AreAllMandatoryTestsDone() && !TestIsRunning;
        }

        public override Instruction Instruction
        {
            get
            {
                // Checked before the state, so a running test shows the waiting text whatever the
                // activity state is.
                if (_activity.TestIsRunning)
                {
                    return new Instruction(CellulaText.TestIsRunningWaitingForTheResult);
                }

                switch (_activity.State)
                {
                    case ChecklistActivityState.Started:
                    case ChecklistActivityState.ReadyToFinish:
                        return new Instruction(CellulaText.ClickTheTestButtons, Text.ClickFinishInstruction);
                    // Every state other than Started and ReadyToFinish gets an empty instruction.
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// e.PropertyName is ignored, so any change of any activity property re-evaluates all three
        /// test commands and Proceed and re-raises all five properties.
        /// </summary>
        private void ActivityOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RunConcentration1TestCommand.RaiseCanExecuteChanged();
            RunConcentration2TestCommand.RaiseCanExecuteChanged();
            RunConcentration3TestCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(TestIsRunning));
            RaisePropertyChanged(nameof(SlideTestDataCollection));
            RaisePropertyChanged(nameof(SlideTestResultsCollection));
            RaisePropertyChanged(nameof(HasResults));
        }

        private bool CanDo()
        {
            return !TestIsRunning;
        }

        private async Task StartConcentrationJob(CellulaTest test)
        {
            await _activity.StartConcentrationJob(test);
            // Raised again once the job's await returns, so CanProceed is re-evaluated even if the
            // activity raised no property change at the end.
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private void Link()
        {
            // Uses the same document key that HasLink checks, so the link opens the document whose
            // availability it reports.
            _mediaManager.OpenDocument("PerformanceVerificationWorkInstructionNumber");
        }
    }
}
