/*
 * View model for an eccentricity test screen. It turns the activity's current state, result and
 * error state into the instruction shown to the operator. Through RegisterProperty it links the
 * auto-start, pan-type and stabilization-time choices to the activity's settings. It listens to
 * the activity's PropertyChanged and re-raises the notifications for its computed properties and
 * command availability, because those getters have no notifications of their own. A settings
 * listener copies stabilization-time changes back into the string property. A media-manager
 * document key drives both the availability check and the open command for an SOP document.
 */
using Prism.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Eccentricity.MC
{
    public class McEccentricityTestActivityViewModel : EccentricityBaseViewModel
    {
        /// <summary>
        /// Explicit cast of the base Activity, so an activity of any other type throws
        /// InvalidCastException when this is read.
        /// </summary>
        private McEccentricityTestActivity McEccTestActivity
        {
            get
            {
                return (McEccentricityTestActivity) Activity;
            }
        }

        /// <summary>
        /// The unqualified type name resolves to the balance-specific settings class in this
        /// namespace, not to the base settings class, so the cast needs the activity's settings to
        /// be that subclass.
        /// </summary>
        private McEccentricityTestSettings McEccTestSettings
        {
            get
            {
                return (McEccentricityTestSettings) McEccTestActivity.McEccTestSettings;
            }
        }

        /// <summary>
        /// Reads the selection straight from the activity's settings rather than from the
        /// AutoStartSelection view-model property, so the instructions follow the stored setting.
        /// </summary>
        private AutoStart AutoStartSetting
        {
            get
            {
                return (AutoStart) McEccTestActivity.McEccTestSettings.AutoStartSelection;
            }
        }

        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// An error instruction takes precedence over every state; only when InstructionErrorState
        /// is null does the state switch pick the text, and unlisted states fall back to the base
        /// class.
        /// </summary>
        public override Style.Controls.Instruction Instruction
        {
            get
            {
                var errorInstruction = InstructionErrorState;

                if (errorInstruction != null)
                {
                    return errorInstruction;
                }

                switch (Activity.State)
                {
                    case EccentricityState.Idle:
                        return new Style.Controls.Instruction(Text.ConfirmTestSettingsInstruction, Text.ClickStartInstruction);

                    case EccentricityState.EntryPanelRemoveLoad:
                        return new Style.Controls.Instruction(Text.PlacePreloadWeightMakeSureCloseToZero, Text.ConfirmWithNextInstruction);
                        
                    case EccentricityState.Finished:
                        // A finished test is worded by the executor result first; only a result
                        // outside the four listed values falls through to the pass/fail verdict in
                        // ResultTest.
                        switch (Activity.Result)
                        {
                            case ExecutorResult.Complete:
                                return new Style.Controls.Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.Positive);
                            case ExecutorResult.Failed:
                                return new Style.Controls.Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Negative);
                            case ExecutorResult.Error:
                                return new Style.Controls.Instruction(Text.TestFailedInstruction, Text.RepeatTestOrAdjust, InstructionCharacter.Negative);
                            case ExecutorResult.Canceled:
                                return new Style.Controls.Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Negative);
                            default:
                                if (ResultTest == TestResult.Passed)
                                {
                                    return new Style.Controls.Instruction(Text.TestPassedInstruction, InstructionCharacter.Positive);   
                                }
                                if (ResultTest == TestResult.Failed)
                                {
                                    return new Style.Controls.Instruction(Text.TestFailedInstruction,
                                        Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Negative);   
                                }
                                // No executor result and no verdict gives an instruction with
                                // empty text.
                                return new Style.Controls.Instruction("");
                        }

                    case EccentricityState.MultiTestFinished:
                        // A multi-test run shows a message only for a Failed or NotValid verdict;
                        // a passed run shows an empty instruction with no character.
                        if (ResultTest == TestResult.Failed || ResultTest == TestResult.NotValid)
                        {
                            return new Style.Controls.Instruction(Text.TestFailedInstruction,
                                Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Negative);    
                        } 
                        else
                        {
                            return new Style.Controls.Instruction("", InstructionCharacter.None);
                        }
                         
                    // These placing states pass the auto-start setting, so with
                    // YesDefaultPanLocation the "click next" line is dropped.
                    case EccentricityState.LoadCenter1:
                    case EccentricityState.LoadCenter1RemoveLoad:
                    case EccentricityState.LoadCenter2:
                    case EccentricityState.LoadCenter2RemoveLoad:
                    case EccentricityState.LoadCenter3:
                        return SimplifiedInstruction(Text.PlaceTestWeightCenterPan, AutoStartSetting);
                    
                    // The stability-waiting states always keep the "click next" line, whatever
                    // auto-start is set to.
                    case EccentricityState.LoadCenterWaitingForStabilityMassInited:
                        return SimplifiedInstruction(Text.PlaceTestWeightCenterPan);
                    
                    case EccentricityState.LoadLF1:
                    case EccentricityState.LoadLF2:
                        return SimplifiedInstruction(Text.PlaceTestWeightLeftFrontPan, AutoStartSetting);
                    
                    case EccentricityState.LoadLFWaitingForStabilityMassInited:
                        return SimplifiedInstruction(Text.PlaceTestWeightLeftFrontPan);
                    
                    case EccentricityState.LoadLB1:
                    case EccentricityState.LoadLB2:
                        return SimplifiedInstruction(Text.PlaceTestWeightLeftRearPan, AutoStartSetting);
                    
                    case EccentricityState.LoadLBWaitingForStabilityMassInited:
                        return SimplifiedInstruction(Text.PlaceTestWeightLeftRearPan);
                    
                    case EccentricityState.LoadRB1:
                    case EccentricityState.LoadRB2:
                        return SimplifiedInstruction(Text.PlaceTestWeightRightRearPan, AutoStartSetting);
                    
                    case EccentricityState.LoadRBWaitingForStabilityMassInited:
                        return SimplifiedInstruction(Text.PlaceTestWeightRightRearPan);
                    
                    case EccentricityState.LoadRF1:
                    case EccentricityState.LoadRF2:
                        return SimplifiedInstruction(Text.PlaceTestWeightRightFrontPan, AutoStartSetting);
                    
                    case EccentricityState.LoadRFWaitingForStabilityMassInited:
                        return SimplifiedInstruction(Text.PlaceTestWeightRightFrontPan);
                    
                    case EccentricityState.WaitingForStabilityCenter1:
                    case EccentricityState.WaitingForStabilityLeftFront:
                    case EccentricityState.WaitingForStabilityLeftBack:
                    case EccentricityState.WaitingForStabilityRightBack:
                    case EccentricityState.WaitingForStabilityRightFront:
                        // The countdown is appended in parentheses only while it is positive, with
                        // no space: a counter of 5 gives the text followed by "(5)", and 0 gives
                        // the text alone.
                        return new Style.Controls.Instruction($"{Text.WaitingForStabilityInstruction}" + (McEccTestActivity.StabilizationTimeCounter > 0 ? $"({McEccTestActivity.StabilizationTimeCounter})" : string.Empty), InstructionCharacter.None);
                    
                    case EccentricityState.WaitForStabilityLineShift1:
                    case EccentricityState.WaitForStabilityLineShift2:
                    case EccentricityState.WaitForStabilityLineShift3:
                    case EccentricityState.WaitForStabilityLineShift4:
                    case EccentricityState.WaitForStabilityLineShiftLinearityTest:
                        // The line-shift waits show the stability text without any countdown.
                        return new Style.Controls.Instruction($"{Text.WaitingForStabilityInstruction}");
                    
                    default:
                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// Only YesDefaultPanLocation gives a single-line instruction; any other value defers to
        /// the two-line overload. The text is a format string that receives the test weight as {0}
        /// and the display unit's abbreviation as {1}.
        /// </summary>
        private Style.Controls.Instruction SimplifiedInstruction(string text, AutoStart autostart)
        {
            if (autostart != PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.AutoStart.YesDefaultPanLocation)
            {
                return SimplifiedInstruction(text);
            }
            return new Style.Controls.Instruction($"{string.Format(text, TestWeight, Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit))}", InstructionCharacter.None);
        }

        /// <summary>
        /// Same formatting of the test weight and unit, with the "click next to take weight" prompt
        /// added as the second line.
        /// </summary>
        private Style.Controls.Instruction SimplifiedInstruction(string text)
        {
            return new Style.Controls.Instruction(
                $"{string.Format(text, TestWeight, Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit))}",
                Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);
        }

        /// <summary>
        /// Casts the activity's result to the MC result type. A result of another type throws
        /// InvalidCastException, and a null result throws when the member is read.
        /// </summary>
        public Weight ResultDeviationAbs
        {
            get
            {
                return ((BaseClasses.Eccentricity.Test.MC.McEccentricityTestResult) Activity.EccentricityResult).EccentricityDeviationAbs;
            }
        }

        public ObservableCollection<AutoStart> CmbAutoStartSelectionContent { get; }

        /// <summary>
        /// Each settings setter re-evaluates ProceedCommand, so its enabled state follows every
        /// edit.
        /// </summary>
        public AutoStart AutoStartSelection
        {
            get => GetProperty<AutoStart>();
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<PanType> PanTypeList { get; }

        public PanType PanTypeSelection
        {
            get => GetProperty<PanType>();
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string StabilizationTime
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public McEccentricityTestActivityViewModel(McEccentricityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier,
            mediaManager)
        {
            // Auto-start offers just two choices: start at the default pan location, or no.
            CmbAutoStartSelectionContent = new ObservableCollection<AutoStart>
            {
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.AutoStart.YesDefaultPanLocation,
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.AutoStart.No
            };
            PanTypeList = new ObservableCollection<PanType>
            {
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.PanType.SquarePan,
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.PanType.CylindricalPan,
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.PanType.BottomLoading,
                PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.PanType.WirePanBottomLoader
            };

            // AutoStart and StabilizationTime are linked to the settings only when the display
            // unit is supported; PanTypeSelection is linked in every case.
            if (Weighing.UnitMethods.IsSupported(DisplayUnit))
            {
                RegisterProperty<AutoStart>(Activity.Settings, nameof(PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC.McEccentricityTestSettings.AutoStartSelection));
                // Stabilization time is stored as an integer in the settings but shown as a
                // string, converted with GetIntFromString one way and ToString the other.
                RegisterProperty<int, string>(Activity.Settings,
                    nameof(PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC.McEccentricityTestSettings.StabilizationTime), i => Activity.Settings.GetIntFromString(i), i => i.ToString());

            }
            RegisterProperty<PanType>(Activity.Settings,
                nameof(PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC.McEccentricityTestSettings.PanTypeSelection));

            ((ObservableObject)Activity).PropertyChanged += _activity_PropertyChanged;
            ((INotifyPropertyChanged) Activity.Settings).PropertyChanged += _settings_PropertyChanged;
            OpenSopCommand = new DelegateCommand(OpenSop);

            ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += EccentricityActivityViewModel_CollectionChanged;
        }

        /// <summary>
        /// Only State and ErrorState changes matter here. Because Instruction, the visibility flags
        /// and the results are computed getters, this handler must re-raise each of them and
        /// refresh every command's CanExecute, or the view would keep showing stale values. Other
        /// property names are ignored.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(McEccentricityTestActivity.State):
                case nameof(McEccentricityTestActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanChangeSettings));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementsVisible));
                    RaisePropertyChanged(nameof(ResultsVisible));
                    RaisePropertyChanged(nameof(ResultDeviation));
                    RaisePropertyChanged(nameof(ResultDeviationAbs));
                    RaisePropertyChanged(nameof(ResultTest));
                    RaisePropertyChanged(nameof(StabilizationTime));
                    break;
            }
        }

        /// <summary>
        /// Copies a change of the settings' integer stabilization time into the string property,
        /// whose setter in turn refreshes ProceedCommand.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC.McEccentricityTestSettings.StabilizationTime):
                    StabilizationTime = McEccTestSettings.StabilizationTime.ToString();
                    break;
            }
        }

        /// <summary>
        /// Uses the same document key as OpenSop, so the command's target is exactly the document
        /// checked for here.
        /// </summary>
        public bool HasOpenSop => MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber");

        private void OpenSop()
        {
            MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
        }
    }
}
