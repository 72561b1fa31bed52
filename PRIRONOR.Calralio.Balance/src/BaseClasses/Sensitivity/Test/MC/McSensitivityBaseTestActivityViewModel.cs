/*
 * Presents a mass-comparator sensitivity test to the UI by wrapping McSensitivityBaseTestActivity
 * and its McSensitivityTestSettings. Most read-only properties pass values straight through from
 * the activity: the three weighings (empty pan, with test weight, test weight removed), their
 * timestamps and temperatures, plus the difference, deviation and result. AutoStartSelection and
 * StabilizationTime are registered against the activity settings in the constructor, and their
 * setters re-evaluate ProceedCommand. When the activity's State or ErrorState changes, the view
 * model raises change notifications for every state-dependent property, because none of them cache
 * their values. Instruction, CanProceed and CanUndo are all worked out from the current
 * SensitivityState.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Prism.Commands;

using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    /// <summary>
    /// Abstract base view model; subclasses supply the concrete activity, which must be a
    /// McSensitivityBaseTestActivity for the casts below to hold.
    /// </summary>
    public abstract class McSensitivityBaseTestActivityViewModel : SensitivityTestBaseActivityViewModel
    {
        #region --- Construction -------------------------------------
        /// <summary>
        /// The cast always succeeds for instances built through the constructor, because it only
        /// accepts a McSensitivityBaseTestActivity.
        /// </summary>
        private McSensitivityBaseTestActivity McSensitivityTestActivity { get { return (McSensitivityBaseTestActivity) Activity; } }
        private McSensitivityTestSettings McSensitivityTestSettings { get { return McSensitivityTestActivity.McSensitivityTestSettings; } }

        /// <summary>
        /// Reads the value stored in the activity settings, not the AutoStartSelection bound
        /// property further down.
        /// </summary>
        private AutoStart AutoStartSetting { get { return McSensitivityTestActivity.McSensitivityTestSettings.AutoStartSelection; } }

        #endregion

        #region --- Bound properties ---------------------------------

        /// <summary>
        /// Fixed choice list for the auto-start combo box, filled once in the constructor.
        /// </summary>
        public ObservableCollection<AutoStart> CmbAutoStartSelectionContent { get; }

        public bool EmptyPanVisible { get { return McSensitivityTestActivity.EmptyPanVisible; } }
        public bool WithTestWgtVisible { get { return McSensitivityTestActivity.WithTestWgtVisible; } }
        public bool WoTestWgtVisible { get { return McSensitivityTestActivity.WoTestWgtVisible; } }

        /// <summary>
        /// Maps the base class's "without reference" slot to the first (empty pan) weighing;
        /// WithoutRefWeight2 holds the reading taken after the test weight is removed.
        /// </summary>
        public override PRIRONOR.Calralio.Balance.Weighing.Weight WithoutRefWeight { get { return McSensitivityTestActivity.EmptyPanWeighing; } }
        public override PRIRONOR.Calralio.Balance.Weighing.Weight WithRefWeight { get { return McSensitivityTestActivity.TestWeightWeighing; } }
        public Weight WithoutRefWeight2 { get { return McSensitivityTestActivity.WithoutTestWeightWeighing; } }
       
        public override DateTime? Timestamp { get { return McSensitivityTestActivity.Timestamp; } }
        public DateTime? Timestamp2 { get { return McSensitivityTestActivity.TimestampWithTestWgt; } }
        public DateTime? Timestamp3 { get { return McSensitivityTestActivity.TimestampWoTestWgt; } }
        
        public decimal? Temperature1 { get { return McSensitivityTestActivity.TemperatureEmptyPan; } }
        public decimal? Temperature2 { get { return McSensitivityTestActivity.TemperatureWithTestWgt; } }
        public decimal? Temperature3 { get { return McSensitivityTestActivity.TemperatureWoTestWgt; } }

        public override Weight Difference { get { return McSensitivityTestActivity.Difference; } }

        public override Weight Deviation { get { return McSensitivityTestActivity.Deviation; } }

        public override TestResult TestResult
        {
            // A timed-out activity reports TestResult.Timeout, whatever result the activity itself
            // has computed.
            get { return Activity.Result != ExecutorResult.TimeOut ? McSensitivityTestActivity.TestResult : TestResult.Timeout; }
        }

        public AutoStart AutoStartSelection
        {
            // Backed by the registration made in the constructor against Activity.Settings.
            get { return GetProperty<AutoStart>("AutoStartSelection"); }
            set
            {
                SetProperty("AutoStartSelection", value);
                // Re-evaluates the Next button whenever the selection changes.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// String form of the settings' integer StabilizationTime; the constructor registers the
        /// conversions (GetIntFromString in one direction, ToString in the other).
        /// </summary>
        public string StabilizationTime
        {
            get { return GetProperty<string>("StabilizationTime"); }
            set
            {
                SetProperty("StabilizationTime", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region --- Derived properties -------------------------------

        /// <summary>
        /// Next is enabled only in the waiting or confirmation states listed here. It also needs no
        /// validation errors on either the view model or the activity, and an error state of None
        /// or InstrumentBusy.
        /// </summary>
        public override bool CanProceed()
        {
            return (Activity.State == SensitivityState.Startup
                || Activity.State == SensitivityState.AwaitingSettingsConfirmation

                // pan empty
                || Activity.State == SensitivityState.AwaitingPanEmptyConfirmation

                // test wgt
                || Activity.State == SensitivityState.AwaitingWeightTakeoverRequest

                // without test wgt
                || Activity.State == SensitivityState.AwaitingWithoutWeightTakeoverRequest

                // complete
                || Activity.State == SensitivityState.ReadyToFinish)
                && !HasErrors
                && !Activity.HasErrors
                && (ErrorState == PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.ErrorState.None
                || ErrorState == PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.ErrorState.InstrumentBusy);
        }

        /// <summary>
        /// Undo is offered only after a step has been recorded (zeroing, a weighing, or the
        /// finished test), and only when the activity agrees through CanUndo.
        /// </summary>
        public override bool CanUndo()
        {
            return (Activity.State == SensitivityState.AwaitingLoad // undo zero
                || Activity.State == SensitivityState.AwaitingWeightTakeoverRequest
                || Activity.State == SensitivityState.AwaitingUnload
                || Activity.State == SensitivityState.AwaitingWithoutWeightTakeoverRequest
                || Activity.State == SensitivityState.ReadyToFinish) && Activity.CanUndo();
        }

        public override Instruction Instruction
        {
            get
            {
                // An instruction for an active error state takes precedence over every
                // state-specific instruction.
                Instruction instruction = InstructionErrorState;
                if (instruction != null)
                {
                    return instruction;
                }

                switch (Activity.State)
                {
                    case SensitivityState.Zeroing: return new Instruction(Text.ZeroingInstruction);
                    //pan empty
                    case SensitivityState.AwaitingPanEmptyConfirmation: return new Instruction(Text.EmptyWeighingPanInstruction, Text.ConfirmWithNextInstruction);
                    //test wgt
                    case SensitivityState.AwaitingLoad:
                        // With auto-start active, only the placement instruction is shown; with it
                        // inactive, a second line tells the user to click Next to take the weight.
                        return AutoStartSetting == AutoStart.Active ?
                            new Instruction(string.Format(Text.PlaceTestWeightCenterPan, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), InstructionCharacter.None) :
                            new Instruction(string.Format(Text.PlaceTestWeightCenterPan, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

                    // Once the activity is waiting for a takeover request, the click-Next hint is
                    // always shown, whatever the auto-start setting.
                    case SensitivityState.AwaitingWeightTakeoverRequest: return new Instruction(string.Format(Text.PlaceTestWeightCenterPan, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);
                    //without test wgt
                    case SensitivityState.AwaitingUnload:
                        return AutoStartSetting == AutoStart.Active ?
                            new Instruction(string.Format(Text.RemoveTestWeightOfInstruction, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), InstructionCharacter.None) :
                            new Instruction(string.Format(Text.RemoveTestWeightOfInstruction, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

                    case SensitivityState.AwaitingWithoutWeightTakeoverRequest: return new Instruction(string.Format(Text.RemoveTestWeightOfInstruction, TestWeight, PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

                    case SensitivityState.AwaitingWeightTakeoverRequestTimed:
                    case SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed:
                    case SensitivityState.AwaitingEmptyTakeoverRequest:
                        // Appends the remaining stabilization count in parentheses while it is
                        // positive. For example, a counter of 5 yields the waiting text followed
                        // by "(5)", and a counter of 0 appends nothing.
                        return new Instruction(Text.WaitingForStabilityInstruction + (McSensitivityTestActivity.StabilizationTimeCounter > 0 ? "(" + McSensitivityTestActivity.StabilizationTimeCounter + ")" : string.Empty), InstructionCharacter.None);

                    // Any other state falls back to the base class instruction.
                    default: return base.Instruction;
                }
            }
        }

        #endregion

        #region --- Derived properties -------------------------------
        public override bool SopTestProceduresLinkVisible
        {
            // The link is visible only when the media manager reports a document under this key;
            // OpenSop uses the same key.
            get { return MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber"); }
        }

        protected override void OpenSop()
        {
            MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
        }

        #endregion

        #region --- Public functions ---------------------------------
        #endregion

        #region --- Event handling -----------------------------------

        /// <summary>
        /// Constructor: builds the combo content, registers the settings-backed properties, then
        /// subscribes to change events from the activity and its settings.
        /// </summary>
        public McSensitivityBaseTestActivityViewModel(McSensitivityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) :
            base(activity, eventNotifier, mediaManager)
        {
            CmbAutoStartSelectionContent = new ObservableCollection<AutoStart>
            {
                AutoStart.Active,
                AutoStart.Inactive
            };
            // The two settings-backed properties are registered only when the display unit is
            // supported; otherwise they have no registration.
            if (Weighing.UnitMethods.IsSupported(DisplayUnit))
            {
                RegisterProperty<AutoStart>(Activity.Settings, "AutoStartSelection");
                RegisterProperty<int, string>(Activity.Settings, "StabilizationTime", i => Activity.Settings.GetIntFromString(i), i => i.ToString());
            }
            Activity.PropertyChanged += _activity_PropertyChanged;
            Activity.Settings.PropertyChanged += _settings_PropertyChanged;
        }

        /// <summary>
        /// Reacts only to State and ErrorState, because every property listed is derived from them;
        /// all other property names are ignored.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                case "ErrorState":
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("Name");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("ReferenceWeight");
                    RaisePropertyChanged("CanChangeRefWeightConventional");
                    RaisePropertyChanged("CanChangeToleranceWeight");
                    RaisePropertyChanged("CanChangeIsUsingZeroReading");
                    RaisePropertyChanged("SettingsVisible");

                    RaisePropertyChanged("MeasurementVisible");
                    RaisePropertyChanged("ResultsVisible");                            
                    
                    RaisePropertyChanged("EmptyPanVisible");
                    RaisePropertyChanged("WithoutRefWeight");
                    RaisePropertyChanged("Timestamp");
                    RaisePropertyChanged("Temperature1");

                    RaisePropertyChanged("WithTestWgtVisible");
                    RaisePropertyChanged("WithRefWeight");
                    RaisePropertyChanged("Timestamp2");
                    RaisePropertyChanged("Temperature2");

                    RaisePropertyChanged("WoTestWgtVisible");
                    RaisePropertyChanged("WithoutRefWeight2");
                    RaisePropertyChanged("Timestamp3");
                    RaisePropertyChanged("Temperature3");
                    
                    RaisePropertyChanged("Difference");
                    RaisePropertyChanged("Deviation");
                    RaisePropertyChanged("TestResult");
                    break;
            }
        }

        /// <summary>
        /// Copies a StabilizationTime change in the settings back into the string property, which
        /// also refreshes ProceedCommand; other settings changes are ignored.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StabilizationTime":
                    StabilizationTime = McSensitivityTestSettings.StabilizationTime.ToString();
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
