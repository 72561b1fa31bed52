/*
 * Presents a checklist test activity to the view by exposing its tests, options, name and remarks,
 * and turns the activity's state into command availability and instruction text. Every
 * PropertyChanged from the activity and every validation ErrorsChanged on this object re-evaluate
 * ExecuteTestCommand and ProceedCommand, so the buttons follow the test state. Running a test and
 * finishing are both delegated to the activity, and Proceed catches and logs failures of the
 * finish step. Subclasses tune the behaviour by overriding CanExecuteTest, CanProceed, Proceed,
 * Instruction, ShowRemarks, ProceedLabel and ChecklistServiceManualNumber.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public abstract class ChecklistTestBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Fields

        private readonly ChecklistTestBaseActivity _activity;
        private readonly IMediaManager _mediaManager;
        private static readonly ILogger Logger = new Logger();

        #endregion

        #region Ctrs

        /// <summary>
        /// Without a media manager, OpenServiceManualCommand stays null and HasServiceManual is
        /// false.
        /// </summary>
        public ChecklistTestBaseActivityViewModel(ChecklistTestBaseActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            _activity = activity;

            ProceedCommand =
                new DelegateCommand(Proceed, CanProceed);

            ExecuteTestCommand = new DelegateCommand
                           <IChecklistTestItem>(ExecuteTest, CanExecuteTest);

            _activity.PropertyChanged += Activity_PropertyChanged;
            ErrorsChanged += ViewModel_ErrorsChanged;
            // Registers Remarks with the validatable base class against the activity; the Remarks
            // accessors below depend on this registration.
            RegisterProperty<string>(_activity, nameof(Remarks));
        }

        public ChecklistTestBaseActivityViewModel(ChecklistTestBaseActivity activity, IMediaManager mediaManager)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }
            _activity = activity;
            _mediaManager = mediaManager;

            ProceedCommand =
                new DelegateCommand(Proceed, CanProceed);

            ExecuteTestCommand = new DelegateCommand
                           <IChecklistTestItem>(ExecuteTest, CanExecuteTest);

            // Only this constructor creates the service manual command, since opening a document
            // needs the media manager.
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);


            _activity.PropertyChanged += Activity_PropertyChanged;
            ErrorsChanged += ViewModel_ErrorsChanged;
            RegisterProperty<string>(_activity, nameof(Remarks));
        }
        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }
        #endregion

        #region Propterties

        /// <summary>
        /// False when no media manager was given; otherwise the media manager decides whether the
        /// document named by ChecklistServiceManualNumber is available.
        /// </summary>
        public bool HasServiceManual => _mediaManager?.IsDocumentAvailable(ChecklistServiceManualNumber) ?? false;
        public DelegateCommand<IChecklistTestItem> ExecuteTestCommand { get; }

        public string Name => _activity.Name;

        public DelegateCommand OpenServiceManualCommand { get; }

        public bool IsTestRunning
        {
            get
            {
                // The states listed below count as idle; any other state, including a value added
                // to the enum later, counts as running and so locks editing, test execution and
                // proceeding.
                switch (_activity.ChecklistTestState)
                {
                    case ChecklistTestState.ErrorState:
                    case ChecklistTestState.ReadingResultError:
                    case ChecklistTestState.InitializeState:
                    case ChecklistTestState.MethodCancelledState:
                    case ChecklistTestState.MethodFinishedState:
                    case ChecklistTestState.SelectConfigFileState:
                    case ChecklistTestState.StartMethodErrorState:
                    case ChecklistTestState.ExecuteMethodErrorState:
                        return false;
                    default:
                        return true;
                }
            }
        }

        protected virtual bool CanExecuteTest(IChecklistTestItem checklistTestItem)
        {
            // The item argument is ignored, so one answer covers all items; CanProceed relies on
            // this when it passes null.
            return !IsTestRunning && !HasErrors;
        }

        public bool CanEditRemarks => !IsTestRunning;

        public bool CanEdit => !IsTestRunning;

        public virtual bool ShowRemarks => true;

        public virtual bool CanProceed()
        {
            // Finishing needs the same idle, error-free state as starting a test, plus the
            // activity's own CanFinish.
            return CanExecuteTest(null) && _activity.CanFinish;
        }

        public System.Collections.Generic.IEnumerable<IChecklistTest> ChecklistTests => _activity.ChecklistTests;

        public System.Collections.Generic.IEnumerable<IChecklistItemOption> ChecklistOptions => _activity.ChecklistOptions;

        public DelegateCommand ProceedCommand { get; }

        public virtual Instruction Instruction
        {
            get
            {
                if (IsTestRunning)
                {
                    return new Instruction(AquariusText.TestIsRunning,AquariusText.PerformTestAndReturnToLars);
                }
                else
                {
                    return new Instruction(AquariusText.ClickTheTestButtonToStartTest,AquariusText.ClickFinishToEndTheTask);
                }
            }
        }

        public string Remarks
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string RemarkTitle
        {
            get
            {
                return _activity.IsRemarkForInternalUseOnly
                    ? PRIRONOR.Calralio.Properties.Text.RemarksTitleInternalUseOnly
                    : PRIRONOR.Calralio.Properties.Text.RemarksTitle;
            }
        }

        /// <summary>
        /// A subclass overrides this to name its manual; the base value is string.Empty.
        /// </summary>
        protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;


        #endregion

        #region Event handlers

        private void Activity_PropertyChanged
            (object sender, PropertyChangedEventArgs e)
        {
            // The handler ignores which activity property changed and refreshes every dependent
            // value and both commands' availability.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanEditRemarks));
            RaisePropertyChanged(nameof(ChecklistTests));
            ExecuteTestCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Validation errors feed CanExecuteTest through HasErrors, so both commands are re-queried
        /// whenever the errors change.
        /// </summary>
        private void ViewModel_ErrorsChanged(object sender,
                                     DataErrorsChangedEventArgs e)
        {
            ExecuteTestCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Public methods

        public async void ExecuteTest(IChecklistTestItem checklistTestItem)
        {
            // The activity runs the test; the resulting state changes arrive through
            // Activity_PropertyChanged.
            await _activity.ExecuteTest(checklistTestItem);
        }

        public virtual async void Proceed()
        {
            try
            {
                // A cancelled finish is ignored silently and any other failure is logged, so
                // neither exception leaves this async void method.
                await _activity.Finish();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }
        public virtual string ProceedLabel => AquariusText.Finish;
        #endregion
    }
}
