/*
 * Drives a step-by-step tolerance-profile screen on top of a ToleranceProfileActivity. It mirrors
 * many of the activity's values as bindable properties and exposes Prism commands whose CanExecute
 * checks depend mostly on Activity.State. Control runs from a command (Proceed, Back, Reset, the
 * calibration and min-weigh choices) into the activity, which changes its State. The activity's
 * PropertyChanged handler then re-queries the commands, refreshes the instruction and button
 * label, and calls HandleStatus to prepare data for the state just entered. Up to three rows of
 * min-weigh data are validated through the base class error lookup and checked against the safety
 * factor, which can raise a warning. Just before the profile is saved, those rows are packed into
 * GuiMinWeighDataList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Readability = PRIRONOR.Calralio.Balance.Weighing.Readability;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    ///     View Model for the Tolerance Profile.
    /// </summary>
    public class ToleranceProfileActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// One logger is shared by all instances. This class writes to it only from ErrorHandling
        /// (debug) and from the catch blocks of DeleteToleranceProfile and Reset (errors).
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Backing flag for HasWeighingToleranceError. In the min-weigh entry state, TestCanProceed
        /// refuses to proceed while this flag is true.
        /// </summary>
        private bool _hasWeighingToleranceError;
        /// <summary>
        /// Used by HasOpenSop and OpenSop with the same document key. The constructor does not
        /// null-check it, unlike the other three dependencies.
        /// </summary>
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Starts as a fresh default object, so bindings have a target before any profile or
        /// calibration is chosen. Later it is replaced by reference, from a profile, a calibration
        /// or GenerateWeighingSettings.
        /// </summary>
        private WeighingSetting _weighingSetting = new WeighingSetting();

        /// <summary>
        /// Written only by TestMinWeighInfoLevel. It is read only by Instruction, which uses it to
        /// pick the attention variant of the min-weigh message.
        /// </summary>
        private bool _hasMinWeighWarning;

        /// <summary>
        /// Starts empty rather than null, so NewToleranceProfileSelected can Clear it and
        /// HandleStatus can enumerate it before DoUpdate ever runs.
        /// </summary>
        private ObservableCollection<UnitEntry> _selectedUnits = new ObservableCollection<UnitEntry>();

        /// <summary>
        /// Caches the result of the last CanProceed query. Instruction reads it, so the
        /// safety-factor attention text appears only while the Next button is actually enabled.
        /// </summary>
        private bool _canProceed;

        /// <param name="activity"></param>
        /// <param name="eventNotifier"></param>
        /// <param name="mediaManager"></param>
        /// <param name="core"></param>
        /// <exception cref="ArgumentNullException">activity, eventNotifier or core</exception>
        public ToleranceProfileActivityViewModel(ToleranceProfileActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager, ICore core)
        {
            // The arguments are checked in the order eventNotifier, activity, core. With several
            // nulls, the exception names the first one in that order. mediaManager is accepted
            // even when null.
            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }

            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }

            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            Activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;
            _core = core;
            // Every Activity property change, State above all, now flows into
            // _activity_PropertyChanged. That handler re-queries commands, refreshes derived text
            // and runs HandleStatus.
            Activity.PropertyChanged += _activity_PropertyChanged;


            // Prism re-queries CanProceed whenever this view model raises PropertyChanged for any
            // of the observed names. Each observed setter below raises with its own name for this
            // reason. CanProceed also refreshes Instruction as a side effect, so editing any of
            // these fields updates the instruction text too.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed)
                .ObservesProperty(() => ActCalibration)
                .ObservesProperty(() => ActToleranceProfileExtended)
                .ObservesProperty(() => SelectedUnits)
                .ObservesProperty(() => ToleranceProfileName)
                .ObservesProperty(() => HasWeighingToleranceError)
                .ObservesProperty(() => MinimumWeight1)
                .ObservesProperty(() => MinimumWeight2)
                .ObservesProperty(() => MinimumWeight3)
                .ObservesProperty(() => MinWeighCount)
                .ObservesProperty(() => SmallestNetWeight1)
                .ObservesProperty(() => SmallestNetWeight2)
                .ObservesProperty(() => SmallestNetWeight3)
                .ObservesProperty(() => UpperMwLimit1)
                .ObservesProperty(() => UpperMwLimit2)
                .ObservesProperty(() => UpperMwLimit3)
                .ObservesProperty(() => CertivicateId)
                .ObservesProperty(() => SelectedUnitsCount)
                .ObservesProperty(() => SafetyFactor)
                .ObservesProperty(() => WeighingTolerance)
                .ObservesProperty(() => ExpansionsFactor);

            // Each key here is the same string that the matching property passes to GetProperty
            // and SetProperty. TestCanProceed and IsMinweighReady pass the same strings to
            // GetErrors. The type argument matches the property's type. Renaming one occurrence
            // therefore means renaming all of them.
            RegisterProperty<string>(Activity, "SafetyFactor");
            RegisterProperty<string>(Activity, "ExpansionsFactor");
            RegisterProperty<string>(Activity, "WeighingTolerance");
            RegisterProperty<string>(Activity, "MinimumWeight1");
            RegisterProperty<string>(Activity, "MinimumWeight2");
            RegisterProperty<string>(Activity, "MinimumWeight3");
            RegisterProperty<string>(Activity, "SmallestNetWeight1");
            RegisterProperty<string>(Activity, "SmallestNetWeight2");
            RegisterProperty<string>(Activity, "SmallestNetWeight3");
            RegisterProperty<string>(Activity, "UpperMwLimit1");
            RegisterProperty<string>(Activity, "UpperMwLimit2");
            RegisterProperty<string>(Activity, "UpperMwLimit3");
            RegisterProperty<string>(Activity, "CertivicateId");
            RegisterProperty<string>(Activity, "ToleranceProfileName");
            RegisterProperty<ulong>(Activity, "ToleranceProfileId");
            RegisterProperty<int>(Activity, "SelectedUnitsCount");
            RegisterProperty<bool>(Activity, "ActIsDefault");

            // Unlike ProceedCommand, these commands observe no properties. The state-change branch
            // of _activity_PropertyChanged re-queries Undo, Reset, Repeat, Back, NoCalibration and
            // WithCalibration explicitly. New and Select are never re-queried, and their
            // CanExecute always returns true.
            UndoCommand = new DelegateCommand(Undo, CanUndo);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            // It observes ActToleranceProfileExtended, but CanDeleteToleranceProfile always
            // returns true, so the re-query cannot change its enabled state.
            DeleteToleranceProfileCommand = new DelegateCommand(DeleteToleranceProfile, CanDeleteToleranceProfile).ObservesProperty(() => ActToleranceProfileExtended);
            NewToleranceProfileCommand = new DelegateCommand(NewToleranceProfileSelected, CanNew);
            SelectToleranceProfileCommand = new DelegateCommand(SelectToleranceProfile, CanSelectToleranceProfile);
            NoCalibrationCommand = new DelegateCommand(NoCalibration, CanNoCalibration);
            WithCalibrationCommand = new DelegateCommand(WithCalibration, CanWithCalibration);

            // This interaction request is raised for both the delete prompt and the reset prompt
            // in Reset. The view sees both through the same binding.
            DeleteConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);
            ToleranceProfileSelectionChangedCommand = new DelegateCommand(ToleranceProfileSelectionChanged);
            WeighingSettingsSelectionChangedCommand = new DelegateCommand(WeighingSettingsSelectionChanged);
            OkRequest = new InteractionRequest<INotification>();
            MinWeighWeightErrorCommand = new DelegateCommand(ErrorHandling);
            // DelegateCommand takes a plain Action, so the Task from Back is awaited inside an
            // async lambda. Executing the command returns to the caller before Back has finished.
            BackCommand = new DelegateCommand(async () => await Back(), CanBack);
            WithoutMinWeighCommand = new DelegateCommand(WithoutMinWeigh, CanWithoutMinWeigh);
            DefineEditMinWeighCommand = new DelegateCommand(DefineEditMinWeigh, CanDefineEditMinWeigh);
            OpenSopCommand = new DelegateCommand(OpenSop);

            // Assigning null through the property raises PropertyChanged for ActCalibration and
            // Instruction. It leaves Activity.AreDataModified alone, because the setter sets that
            // flag only for non-null values.
            ActCalibration = null;

            // Gram is the default unit for min-weigh entry. The setter also fills
            // SelectedUnitAsString with the trimmed abbreviation, which GenerateNewMinWeighData
            // later relies on through the Value cast to Unit.
            SelectedUnitForMinWeighData = new UnitEntry { Value = Unit.Gram, ValueName = UnitMethods.LocaleInvariantAbbreviation(Unit.Gram) };
        }




        public string Name
        {
            // A plain pass-through to Activity.Name. This class never raises a change notification
            // for it.
            get { return Activity.Name; }
        }

        /// <summary>
        ///     Gets open SOP command.
        /// </summary>
        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance has weighing tolerance error.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance has weighing tolerance error; otherwise, <c>false</c>.
        /// </value>
        public bool HasWeighingToleranceError
        {
            get { return _hasWeighingToleranceError; }
            set
            {
                _hasWeighingToleranceError = value;
                // Raises PropertyChanged even when the value is unchanged. Every assignment
                // therefore makes ProceedCommand re-query CanProceed.
                RaisePropertyChanged();
            }
        }


        /// <summary>
        ///     Gets or sets a value indicating whether this instance has minimum weigh warning.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance has minimum weigh warning; otherwise, <c>false</c>.
        /// </value>
        public bool HasMinWeighWarning
        {
            get { return _hasMinWeighWarning; }
            set
            {
                _hasMinWeighWarning = value;
                // Only Instruction is notified, because that is where the warning is shown.
                // TestMinWeighInfoLevel sets this flag from inside CanProceed, so the notification
                // fires during the command's CanExecute query.
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is delete text visible.
        /// </summary>
        public bool IsDeleteTextVisible
        {
            get { return _isDeleteTextVisible; }
            set
            {
                _isDeleteTextVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the tolerance profile to delete.
        /// </summary>
        public IToleranceProfileExtended ToleranceProfileToDelete { get; set; }

        /// <summary>
        ///     Gets or sets the minimum weight maximum limit.
        /// </summary>
        public double MinWeightMaxLimit1
        {
            get { return _minWeightMaxLimit1; }
            set
            {
                // Any difference larger than the smallest positive double counts as a change. For
                // example, 2.0 to 2.0 raises nothing, while 2.0 to 2.0000001 raises. A NaN value
                // makes the comparison false, so NaN is never stored.
                if (Math.Abs(_minWeightMaxLimit1 - value) > double.Epsilon)
                {
                    _minWeightMaxLimit1 = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [with without minimum weigh].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [with without minimum weigh]; otherwise, <c>false</c>.
        /// </value>
        public bool WithWithoutMinWeigh
        {
            get { return _withWithoutMinWeigh; }
            set
            {
                // True means min-weigh rows are generated and saved with the profile.
                // DefineEditMinWeigh sets it to true; WithoutMinWeigh and NoCalibration set it to
                // false; HandleStatus derives it from the linked min-weigh group.
                _withWithoutMinWeigh = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        ///     Gets or sets the lows weighing/tolerance limit1.
        /// </summary>
        /// <value>
        ///     The lows weighing/tolerance limit1.
        /// </value>
        public string WeighingTolerance
        {
            get { return GetProperty<string>("WeighingTolerance"); }
            set
            {
                // The explicit raise uses the caller's name, so the ObservesProperty registration
                // for WeighingTolerance re-queries CanProceed after each edit.
                SetProperty("WeighingTolerance", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the safty factor.
        /// </summary>
        /// <value>
        ///     The safty factor.
        /// </value>
        public string SafetyFactor
        {
            get { return GetProperty<string>("SafetyFactor"); }
            set
            {
                SetProperty("SafetyFactor", value);
                RaisePropertyChanged();
                // In the min-weigh entry state, a new safety factor clears all three
                // minimum-weight fields, so they have to be entered again against the new factor.
                // HandleStatus setting SafetyFactor to an empty string in that state therefore
                // clears them as well.
                if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
                {
                    MinimumWeight1 = "";
                    MinimumWeight2 = "";
                    MinimumWeight3 = "";
                }
            }
        }

        /// <summary>
        ///     Gets or sets the expansions factor.
        /// </summary>
        /// <value>
        ///     The expansions factor.
        /// </value>
        public string ExpansionsFactor
        {
            get { return GetProperty<string>("ExpansionsFactor"); }
            set
            {
                SetProperty("ExpansionsFactor", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum weight1.
        /// </summary>
        /// <value>
        ///     The minimum weight1.
        /// </value>
        public string MinimumWeight1
        {
            // Row one's minimum weight. TestMinWeighInfoLevel compares it against
            // SmallestNetWeight1 divided by SafetyFactor. Editing SmallestNetWeight1 or
            // SafetyFactor in the min-weigh state clears it.
            get { return GetProperty<string>("MinimumWeight1"); }
            set
            {
                SetProperty("MinimumWeight1", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum weight2.
        /// </summary>
        public string MinimumWeight2
        {
            get { return GetProperty<string>("MinimumWeight2"); }
            set
            {
                SetProperty("MinimumWeight2", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum weight3.
        /// </summary>
        public string MinimumWeight3
        {
            get { return GetProperty<string>("MinimumWeight3"); }
            set
            {
                SetProperty("MinimumWeight3", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the lower mw limit1.
        /// </summary>
        /// <value>
        ///     The lower mw limit1.
        /// </value>
        public string UpperMwLimit1
        {
            // Row one's tare value. HandleStatus fills it from the first setting's
            // MinWeighTareValue, and GenerateNewMinWeighData writes it back out as TareValue. When
            // the activity reports a change to it, row two is re-notified.
            get { return GetProperty<string>("UpperMwLimit1"); }
            set
            {
                SetProperty("UpperMwLimit1", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the lower mw limit2.
        /// </summary>
        public string UpperMwLimit2
        {
            get { return GetProperty<string>("UpperMwLimit2"); }
            set
            {
                SetProperty("UpperMwLimit2", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the lower mw limit3.
        /// </summary>
        public string UpperMwLimit3
        {
            get { return GetProperty<string>("UpperMwLimit3"); }
            set
            {
                SetProperty("UpperMwLimit3", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the certivicate id.
        /// </summary>
        /// <value>
        ///     The certivicate id.
        /// </value>
        public string CertivicateId
        {
            // Must have no validation errors before the min-weigh step can proceed. The same value
            // is copied into every GuiMinWeighData row.
            get { return GetProperty<string>("CertivicateId"); }
            set
            {
                SetProperty("CertivicateId", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the selected units count.
        /// </summary>
        /// <value>
        ///     The selected units count.
        /// </value>
        public int SelectedUnitsCount
        {
            // Kept apart from SelectedUnits.Count. This class sets it only to 0, in
            // NewToleranceProfileSelected. Both the creation and edit steps need it above zero
            // before Next is enabled.
            get { return GetProperty<int>("SelectedUnitsCount"); }
            set
            {
                SetProperty("SelectedUnitsCount", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the smallest net weight1.
        /// </summary>
        /// <value>
        ///     The smallest net weight1.
        /// </value>
        public string SmallestNetWeight1
        {
            get { return GetProperty<string>("SmallestNetWeight1"); }
            set
            {
                // Setting a row's smallest net weight in the min-weigh entry state clears only
                // that row's minimum weight. For example, editing SmallestNetWeight1 empties
                // MinimumWeight1 and leaves rows two and three as they are.
                SetProperty("SmallestNetWeight1", value);
                RaisePropertyChanged();
                if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
                {
                    MinimumWeight1 = "";
                }
            }
        }

        /// <summary>
        ///     Gets or sets the smallest net weight2.
        /// </summary>
        public string SmallestNetWeight2
        {
            get { return GetProperty<string>("SmallestNetWeight2"); }
            set
            {
                SetProperty("SmallestNetWeight2", value);
                // The same row-wise rule applies: in the min-weigh entry state, a new value clears
                // MinimumWeight2.
                RaisePropertyChanged();
                if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
                {
                    MinimumWeight2 = "";
                }
            }
        }

        /// <summary>
        ///     Gets or sets the smallest net weight3.
        /// </summary>
        public string SmallestNetWeight3
        {
            get { return GetProperty<string>("SmallestNetWeight3"); }
            set
            {
                SetProperty("SmallestNetWeight3", value);
                // The same row-wise rule applies: in the min-weigh entry state, a new value clears
                // MinimumWeight3.
                RaisePropertyChanged();
                if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
                {
                    MinimumWeight3 = "";
                }
            }
        }

        /// <summary>
        ///     Gets or sets the name of the tolerance profile.
        /// </summary>
        /// <value>
        ///     The name of the tolerance profile.
        /// </value>
        public string ToleranceProfileName
        {
            get { return GetProperty<string>("ToleranceProfileName"); }
            set
            {
                // Creation and edit can proceed only while GetErrors reports nothing for this
                // name. Before saving, HandleStatus copies the value into
                // ActToleranceProfileExtended.NewToleranceProfileName.
                SetProperty("ToleranceProfileName", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the tolerance profile id.
        /// </summary>
        /// <value>
        ///     The tolerance profile id.
        /// </value>
        public ulong ToleranceProfileId
        {
            get { return GetProperty<ulong>("ToleranceProfileId"); }
            set
            {
                // Copied from the selected profile. Elsewhere, a profile Id of 1 switches on the
                // readability rules for LFT balances and forces the R1D readability.
                SetProperty("ToleranceProfileId", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [act is default].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [act is default]; otherwise, <c>false</c>.
        /// </value>
        public bool ActIsDefault
        {
            get { return GetProperty<bool>("ActIsDefault"); }
            set
            {
                // Taken from the selected profile's IsDefault and passed to
                // SaveToleranceProfileAsync. ResetAllData sets it back to false, and Back restores
                // it from the profile when leaving the edit step.
                SetProperty("ActIsDefault", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum minimum weigh.
        /// </summary>
        /// <value>
        ///     The minimum minimum weigh.
        /// </value>
        public double MinMinWeigh
        {
            get { return _minMinWeigh; }
            set
            {
                // This bound and the five neighbouring min/max bounds are written only by
                // HandleStatus in the min-weigh entry state. No method in this class reads them.
                _minMinWeigh = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the maximum minimum weigh.
        /// </summary>
        /// <value>
        ///     The maximum minimum weigh.
        /// </value>
        public double MaxMinWeigh
        {
            get { return _maxMinWeigh; }
            set
            {
                _maxMinWeigh = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum smalest netweight.
        /// </summary>
        /// <value>
        ///     The minimum smalest netweight.
        /// </value>
        public double MinSmallestNetweight
        {
            get { return _minSmallestNetweight; }
            set
            {
                _minSmallestNetweight = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the maximum smallest netweight.
        /// </summary>
        /// <value>
        ///     The maximum smallest netweight.
        /// </value>
        public double MaxSmallestNetweight
        {
            get { return _maxSmallestNetweight; }
            set
            {
                _maxSmallestNetweight = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the minimum lower mw limit.
        /// </summary>
        /// <value>
        ///     The minimum lower mw limit.
        /// </value>
        public double MinUpperLimit
        {
            get { return _minUpperLimit; }
            set
            {
                _minUpperLimit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the maximum lower mw limit.
        /// </summary>
        /// <value>
        ///     The maximum lower mw limit.
        /// </value>
        public double MaxUpperLimit
        {
            get { return _maxUpperLimit; }
            set
            {
                _maxUpperLimit = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        ///     Gets or sets the weighing setting.
        /// </summary>
        /// <value>
        ///     The weighing setting.
        /// </value>
        public WeighingSetting WeighingSetting
        {
            get { return _weighingSetting; }
            set
            {
                // The comparison is by reference. Mutating the current object in place raises
                // nothing, which is why GenerateWeighingSettings raises WeighingSetting explicitly
                // after forcing the readability.
                if (value != _weighingSetting)
                {
                    _weighingSetting = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the items.
        /// </summary>
        /// <value>
        ///     The items.
        /// </value>
        public ObservableCollection<UnitEntry> Items
        {
            get { return _items; }
            set
            {
                // A null value is ignored and the old list is kept. DoUpdate assigns a list whose
                // first entry is the Unsupported select/deselect placeholder, followed by the
                // allowed units.
                if (value != null)
                {
                    _items = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the minimum weigh count.
        /// </summary>
        public int MinWeighCount
        {
            get { return _minWeighCount; }
            set
            {
                // MinWeighCountList offers 1 to 3, and those are the only counts that
                // IsMinweighReady, TestMinWeighInfoLevel and HandleStatus handle row by row. A
                // linked group with no settings can still set this to 0.
                _minWeighCount = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        /// <summary>
        ///     Gets or sets the selected unit for minimum weigh data.
        /// </summary>
        /// <value>
        ///     The selected unit for minimum weigh data.
        /// </value>
        public UnitEntry SelectedUnitForMinWeighData
        {
            get { return _selectedUnitForMinWeighData; }
            set
            {
                // A null value is ignored. Value must hold a Unit, because it is cast directly.
                // SelectedUnitAsString is assigned through its own setter, which raises once, and
                // is then raised a second time here.
                if (value != null)
                {
                    _selectedUnitForMinWeighData = value;
                    var enumValue = (Unit)_selectedUnitForMinWeighData.Value;
                    SelectedUnitAsString = UnitMethods.LocaleInvariantAbbreviation(enumValue).Trim();
                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(SelectedUnitAsString));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected unit as string.
        /// </summary>
        /// <value>
        ///     The selected unit as string.
        /// </value>
        public string SelectedUnitAsString
        {
            get { return _selectedUnitAsString; }
            set
            {
                _selectedUnitAsString = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is readability enabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is readability enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadabilityEnabled
        {
            get { return _isReadabilityEnabled; }
            set
            {
                _isReadabilityEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Built once per instance from the current culture's decimal separator. For example, a
        /// comma culture gives "0,0" and the invariant culture gives "0.0". Later culture changes
        /// do not update it.
        /// </summary>
        public string ZeroText { get; set; } = $"0{CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}0";

        /// <summary>
        ///     Gets or sets the selected units.
        /// </summary>
        /// <value>
        ///     The selected units.
        /// </value>
        public ObservableCollection<UnitEntry> SelectedUnits
        {
            get { return _selectedUnits; }
            set
            {
                // A null value is ignored. ProceedCommand observes only the reassignment of this
                // property, not adds or removals inside the collection, so
                // NewToleranceProfileSelected's Clear does not by itself re-query CanProceed.
                if (value != null)
                {
                    _selectedUnits = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected units for minimum weigh entry.
        /// </summary>
        /// <value>
        ///     The selected units for minimum weigh entry.
        /// </value>
        public ObservableCollection<UnitEntry> SelectedUnitsForMinWeighEntry
        {
            get { return _selectedUnitsForMinWeighEntry; }
            set
            {
                // DoUpdate fills this with the mass units only: milligram, gram, kilogram, carat,
                // microgram and ton. These are the same UnitEntry instances that appear in Items.
                if (value != null)
                {
                    _selectedUnitsForMinWeighEntry = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the extended calibrations.
        /// </summary>
        /// <value>
        ///     The extended calibrations.
        /// </value>
        public ObservableCollection<IExtendedCalibration> ExtendedCalibrations
        {
            get { return _extendedCalibrations; }
            set
            {
                // A null value is ignored. GenerateExtendedCalibration assigns a new empty
                // collection, fills it, and then raises again, because the setter fired before any
                // entries existed.
                if (value != null)
                {
                    _extendedCalibrations = value;
                    RaisePropertyChanged();
                }
            }
        }


        /// <summary>
        ///     Gets the tolerance profiles extended.
        /// </summary>
        /// <value>
        ///     The tolerance profiles extended.
        /// </value>
        public ObservableCollection<IToleranceProfileExtended> ToleranceProfilesExtended
        {
            // A pass-through to the activity. _activity_PropertyChanged re-raises this name when
            // the activity reports a change, and Back raises it after every step back.
            get { return Activity.ToleranceProfilesExtended; }
        }

        /// <summary>
        ///     Gets the calibrations.
        /// </summary>
        /// <value>
        ///     The calibrations.
        /// </value>
        public ReadOnlyObservableCollection<ICalibration> Calibrations
        {
            get { return Activity.ActivityCalibrations; }
        }

        /// <summary>
        ///     Gets the minimum weigh settings collection.
        /// </summary>
        /// <value>
        ///     The minimum weigh settings collection.
        /// </value>
        public ReadOnlyObservableCollection<IMinWeighSettings> MinWeighSettingsCollection
        {
            get { return Activity.MinWeighSettingsCollection; }
        }


        /// <summary>
        ///     Gets the readabilities list.
        /// </summary>
        /// <value>
        ///     The readabilities list.
        /// </value>
        public ObservableCollection<Readability> ReadabilitiesList
        {
            get { return Activity.ReadabilitiesList; }
        }

        /// <summary>
        ///     Gets the minimum weigh groups.
        /// </summary>
        /// <value>
        ///     The minimum weigh groups.
        /// </value>
        public ReadOnlyObservableCollection<IMinWeighGroup> MinWeighGroups
        {
            get { return Activity.MinWeighGroups; }
        }

        /// <summary>
        ///     Gets the display linked minimum weigh groups.
        /// </summary>
        /// <value>
        ///     The display linked minimum weigh groups.
        /// </value>
        public ReadOnlyObservableCollection<IMinWeighGroup> DispLinkedMinWeighGroups
        {
            get { return Activity.LinkedMinWeighGroups; }
        }

        /// <summary>
        ///     Gets the act minimum weigh group.
        /// </summary>
        /// <value>
        ///     The act minimum weigh group.
        /// </value>
        public IMinWeighGroup ActMinWeighGroup
        {
            get { return _actMinWeighGroup; }
            set
            {
                _actMinWeighGroup = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets the act tolerance profile activity state name.
        /// </summary>
        /// <value>
        ///     The act tolerance profile activity state name.
        /// </value>
        public string ActToleranceProfileActivityStateName
        {
            // The enum's ToString value. It is refreshed on every State change, together with
            // Instruction and ProceedLabel.
            get { return Activity.State.ToString(); }
        }

        /// <summary>
        ///     Gets the auto zero list.
        /// </summary>
        /// <value>
        ///     The auto zero list.
        /// </value>
        public IList<AutoZero> AutoZeroList
        {
            // Builds a new list on every read, containing each AutoZero member in the enum's
            // declared order.
            get { return (from AutoZero obj in Enum.GetValues(typeof(AutoZero)) select obj).ToList(); }
        }

        /// <summary>
        ///     Gets the environment list.
        /// </summary>
        /// <value>
        ///     The environment list.
        /// </value>
        public IList<EnvironmentMode> EnvironmentList
        {
            get { return Activity.EnviromentModeList; }
        }

        /// <summary>
        ///     Gets the weighing modes list.
        /// </summary>
        /// <value>
        ///     The weighing modes list.
        /// </value>
        public IList<WeighingMode> WeighingModesList
        {
            get { return Activity.WeighingModesList; }
        }

        /// <summary>
        ///     Gets the value release list.
        /// </summary>
        /// <value>
        ///     The value release list.
        /// </value>
        public IList<ValueRelease> ValueReleaseList
        {
            get { return Activity.ValueReleaseList; }
        }

        /// <summary>
        ///     Gets the minimum weigh count list.
        /// </summary>
        /// <value>
        ///     The minimum weigh count list.
        /// </value>
        public IList<int> MinWeighCountList
        {
            // A new list on every read. The values 1, 2 and 3 match the row counts the min-weigh
            // methods handle.
            get { return new List<int> { 1, 2, 3 }; }
        }

        /// <summary>
        ///     Gets or sets the proceed command.
        /// </summary>
        /// <value>
        ///     The proceed command.
        /// </value>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        ///     Gets or sets the undo command.
        /// </summary>
        /// <value>
        ///     The undo command.
        /// </value>
        public DelegateCommand UndoCommand { get; }

        /// <summary>
        ///     Gets or sets the reset command.
        /// </summary>
        /// <value>
        ///     The reset command.
        /// </value>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        ///     Gets or sets the repeat command.
        /// </summary>
        /// <value>
        ///     The repeat command.
        /// </value>
        public DelegateCommand RepeatCommand { get; }

        /// <summary>
        ///     Gets or sets the new tolerance profile command.
        /// </summary>
        public DelegateCommand NewToleranceProfileCommand { get; }

        /// <summary>
        ///     Gets or sets the delete tolerance profile command.
        /// </summary>
        public DelegateCommand DeleteToleranceProfileCommand { get; }

        /// <summary>
        ///     Gets or sets the select tolerance profile command.
        /// </summary>
        public DelegateCommand SelectToleranceProfileCommand { get; }

        /// <summary>
        ///     Gets or sets the selection changed command.
        /// </summary>
        /// <value>
        ///     The selection changed command.
        /// </value>
        public DelegateCommand SelectionChangedCommand { get; }

        /// <summary>
        ///     Gets or sets the back command.
        /// </summary>
        /// <value>
        ///     The back command.
        /// </value>
        public DelegateCommand BackCommand { get; }

        /// <summary>
        ///     Gets or sets the no calibration command.
        /// </summary>
        /// <value>
        ///     The no calibration command.
        /// </value>
        public DelegateCommand NoCalibrationCommand { get; }

        /// <summary>
        ///     Gets or sets the with calibration command.
        /// </summary>
        /// <value>
        ///     The with calibration command.
        /// </value>
        public DelegateCommand WithCalibrationCommand { get; }

        /// <summary>
        ///     Gets or sets the tolerance profile selection changed command.
        /// </summary>
        /// <value>
        ///     The tolerance profile selection changed command.
        /// </value>
        public DelegateCommand ToleranceProfileSelectionChangedCommand { get; }

        /// <summary>
        ///     Gets or sets the minimum weigh weight error command.
        /// </summary>
        /// <value>
        ///     The minimum weigh weight error command.
        /// </value>
        public DelegateCommand MinWeighWeightErrorCommand { get; }

        /// <summary>
        ///     Gets or sets the without minimum weigh command.
        /// </summary>
        /// <value>
        ///     The without minimum weigh command.
        /// </value>
        public DelegateCommand WithoutMinWeighCommand { get; }


        /// <summary>
        ///     Gets or sets the define edit minimum weigh command.
        /// </summary>
        /// <value>
        ///     The define edit minimum weigh command.
        /// </value>
        public DelegateCommand DefineEditMinWeighCommand { get; }

        /// <summary>
        ///     Gets or sets the weighing settings selection changed command.
        /// </summary>
        /// <value>
        ///     The weighing settings selection changed command.
        /// </value>
        public DelegateCommand WeighingSettingsSelectionChangedCommand { get; }

        /// <summary>
        ///     Gets or sets the delete confirmation request.
        /// </summary>
        /// <value>
        ///     The delete confirmation request.
        /// </value>
        public InteractionRequest<IConfirmation> DeleteConfirmationRequest { get; }

        /// <summary>
        ///     Gets or sets the ok request.
        /// </summary>
        /// <value>
        ///     The ok request.
        /// </value>
        public InteractionRequest<INotification> OkRequest { get; }

        /// <summary>
        ///     Gets or sets the settings changed comment request.
        /// </summary>
        /// <value>
        ///     The settings changed comment request.
        /// </value>
        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        ///     Gets a value indicating whether [automatic zero function settings].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [automatic zero function settings]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoZeroFunctionSettings
        {
            // Read from the activity and re-raised by this class on each State change.
            get { return Activity.AutoZeroFunctionSettings; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance can change settings.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can change settings; otherwise, <c>false</c>.
        /// </value>
        public bool CanChangeSettings
        {
            // True only in AwaitingSelectionConfirmation. CanUndo returns false in that same
            // state.
            get { return Activity.State == ToleranceProfileState.AwaitingSelectionConfirmation; }
        }

        /// <summary>
        ///     Gets or sets the act extended calibration for the tab items.
        /// </summary>
        /// <value>
        ///     The act extended calibration.
        /// </value>
        public ICalibration ActCalibration
        {
            get { return _actCalibration; }
            set
            {
                _actCalibration = value;

                // Any non-null calibration marks the activity as modified. Clearing to null leaves
                // the flag alone. Instruction is raised because the LFT readability warning
                // depends on the chosen calibration.
                if (ActCalibration != null)
                {
                    Activity.AreDataModified = true;
                }

                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is default editable.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is default editable; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultEditable
        {
            get { return _isDefaultEditable; }
            set
            {
                if (value != _isDefaultEditable)
                {
                    _isDefaultEditable = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the act tolerance profile extended.
        /// </summary>
        /// <value>
        ///     The act tolerance profile extended.
        /// </value>
        public IToleranceProfileExtended ActToleranceProfileExtended
        {
            get { return _actToleranceProfileExtended; }
            set
            {
                // Cleared first, so a null profile leaves editing of the default flag disabled.
                // For a non-null profile, it becomes the inverse of IsDefault.
                IsDefaultEditable = false;
                _actToleranceProfileExtended = value;

                // After the assignment both operands are the same reference. For null, only the
                // field, the notification and the proceed re-query change; name, id, default flag
                // and weighing setting keep their earlier values.
                if (value != null && ActToleranceProfileExtended != null)
                // set in court zu function module controller new when clicked then it is null
                // because of async calls to set the created activity up's will have a null in this property
                // so the switch must be a nullable operation
                {
                    ActIsDefault = ActToleranceProfileExtended.IsDefault;
                    IsDefaultEditable = !ActIsDefault;
                    Activity.AreDataModified = true;
                    // The delete text is shown exactly when the selected profile is the default
                    // one.
                    IsDeleteTextVisible = ActIsDefault;

                    // A null name or a null weighing setting on the profile leaves the view
                    // model's current value unchanged instead of blanking it.
                    if (ActToleranceProfileExtended.Name != null)
                        ToleranceProfileName = ActToleranceProfileExtended.Name;
                    ToleranceProfileId = ActToleranceProfileExtended.Id;

                    if (ActToleranceProfileExtended.WeighingSetting != null)
                        WeighingSetting = ActToleranceProfileExtended.WeighingSetting;
                }

                RaisePropertyChanged();
                // ProceedCommand already observes this property. The extra call re-queries
                // CanProceed once more, after all the dependent fields above are filled.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the SOP for tolerance profile is available.
        /// </summary>
        public bool HasOpenSop
        {
            // The media manager is asked on every read with the same document key that OpenSop
            // opens. This class never raises a notification for it.
            get { return _mediaManager.IsDocumentAvailable("SopSetupToleranceProfileForXprXsrBalances"); }
        }

        private bool CanProceed()
        {
            // Has side effects. It caches the result for Instruction, raises Instruction, and
            // through IsMinweighReady may update HasMinWeighWarning. Each Prism CanExecute query
            // therefore also refreshes the instruction and warning.
            _canProceed = TestCanProceed();
            RaisePropertyChanged(nameof(Instruction));
            return _canProceed;
        }


        private bool TestCanProceed()
        {
            // Returns at the first matching state rule. For example, in
            // AwaitingNewToleranceProfileCreationConfirmation with SelectedUnitsCount 0, that rule
            // fails, no later rule matches the state, and the final comparison returns false.
            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation
                && ActToleranceProfileExtended != null)
            {
                return true;
            }

            if (Activity.State == ToleranceProfileState.AwaitingStart
                || Activity.State == ToleranceProfileState.AwaitingConnectionErrorConfirmation
                || Activity.State == ToleranceProfileState.AwaitingNoMasterFileDataFoundConfirmation
                || Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation)
            {
                return true;
            }

            // Creation and edit both need at least one selected unit and a name that GetErrors
            // reports as error-free. A null result from GetErrors counts as no errors.
            if (Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileCreationConfirmation
                && SelectedUnitsCount > 0 && GetErrors("ToleranceProfileName") == null)
            {
                return true;
            }

            if (Activity.State == ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation
                && SelectedUnitsCount > 0 && GetErrors("ToleranceProfileName") == null)
            {
                return true;
            }

            // The calibration step needs a chosen calibration and must satisfy LftRulesPassed. On
            // an LFT balance with profile Id 1, that means a calibration with R1D readability.
            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation
                && ActCalibration != null && LftRulesPassed())
            {
                return true;
            }

            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileWithoutCalibrationConfirmation
                || Activity.State == ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation
                || Activity.State == ToleranceProfileState.NoDataFound
                || Activity.State == ToleranceProfileState.AwaitingNoDataFoundConfirmation
                || Activity.State == ToleranceProfileState.AwaitingWithoutMinweighConfirmation)
            {
                return true;
            }

            // The checks short-circuit from left to right. IsMinweighReady, and with it the
            // warning update, runs only when the certificate id has no errors and no weighing
            // tolerance error is flagged.
            if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation
                && GetErrors("CertivicateId") == null && !HasWeighingToleranceError && IsMinweighReady()
                && GetErrors("ExpansionsFactor") == null && GetErrors("WeighingTolerance") == null
                && GetErrors("SafetyFactor") == null)
            {
                return true;
            }

            if (Activity.State == ToleranceProfileState.WaitForFinish
                || Activity.State == ToleranceProfileState.ReadyToFinish)
            {
                return true;
            }

            // Any state not covered above disables Next unless it is
            // AwaitingWrongSelectionConfirmation. This includes
            // AwaitingFilterSettingsConfirmation, AwaitingNoCalibrationAvailableConfirmation,
            // AwaitingLoadingToleranceProfileToBalanceConfirmation, SwitchingMode and Error.
            return Activity.State == ToleranceProfileState.AwaitingWrongSelectionConfirmation;
        }

        private bool IsMinweighReady()
        {
            // With no validation errors anywhere, the per-row checks are skipped and only the
            // warning is recomputed.
            if (!HasErrors)
            {
                TestMinWeighInfoLevel();
                return true;
            }

            // Only rows up to MinWeighCount are checked. For example, with a count of 2 and errors
            // only on row three's fields, neither case finds an error and the method returns true.
            switch (MinWeighCount)
            {
                case 1:
                    if (GetErrors("MinimumWeight1") != null
                        || GetErrors("UpperMwLimit1") != null
                        || GetErrors("SmallestNetWeight1") != null)
                    {
                        return false;
                    }

                    TestMinWeighInfoLevel();
                    return true;

                case 2:
                    if (GetErrors("MinimumWeight1") != null
                        || GetErrors("UpperMwLimit1") != null
                        || GetErrors("SmallestNetWeight1") != null
                        || GetErrors("MinimumWeight2") != null
                        || GetErrors("UpperMwLimit2") != null
                        || GetErrors("SmallestNetWeight2") != null)
                    {
                        return false;
                    }

                    TestMinWeighInfoLevel();
                    return true;
                case 3:
                    if (GetErrors("MinimumWeight1") != null
                        || GetErrors("UpperMwLimit1") != null
                        || GetErrors("SmallestNetWeight1") != null
                        || GetErrors("MinimumWeight2") != null
                        || GetErrors("UpperMwLimit2") != null
                        || GetErrors("SmallestNetWeight2") != null
                        || GetErrors("MinimumWeight3") != null
                        || GetErrors("UpperMwLimit3") != null
                        || GetErrors("SmallestNetWeight3") != null)
                    {
                        return false;
                    }

                    TestMinWeighInfoLevel();
                    return true;
            }

            // A count outside 1 to 3, such as 0 from an empty group, returns false when any error
            // exists, and the warning is left as it was.
            return false;
        }

        private void TestMinWeighInfoLevel()
        {
            // Each string is normalized by replacing the current culture's decimal separator with
            // a dot, then parsed with the invariant culture. A row warns when minimum weight
            // exceeds smallest net weight divided by the safety factor. For example, net 10,
            // factor 3 and minimum 2 gives 2 > 3.33, which is false, so no warning. A minimum of 4
            // raises the warning.
            var minWeigh = MinWeighCount;

            switch (minWeigh)
            {
                case 1:

                    // Under a comma culture, "0,5" becomes "0.5" and parses as 0.5. If any of the
                    // three parses fails, the if body is skipped and HasMinWeighWarning keeps its
                    // previous value.
                    if (double.TryParse(
                            MinimumWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min1)
                        && double.TryParse(
                            SmallestNetWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net1)
                        && double.TryParse(
                            SafetyFactor.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var fs1))
                    {
                        // The break inside the if leaves the switch as a whole. A safety factor of
                        // 0 with a positive net weight divides to positive infinity, so the
                        // comparison is false and no warning is raised.
                        if (min1 > net1 / fs1)
                        {
                            HasMinWeighWarning = true;
                            break;
                        }

                        HasMinWeighWarning = false;
                    }

                    break;

                case 2:

                    if (double.TryParse(
                            MinimumWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min21)
                        && double.TryParse(
                            SmallestNetWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net21)
                        && double.TryParse(
                            MinimumWeight2.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min22)
                        && double.TryParse(
                            SmallestNetWeight2.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net22)
                        && double.TryParse(
                            SafetyFactor.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var fs2))
                    {
                        // Either row exceeding its own net/factor limit is enough to raise the
                        // warning. Both rows share the single safety factor.
                        if (min21 > net21 / fs2 || min22 > net22 / fs2)
                        {
                            HasMinWeighWarning = true;
                            break;
                        }

                        HasMinWeighWarning = false;
                    }

                    break;

                case 3:

                    if (double.TryParse(
                            MinimumWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min31)
                        && double.TryParse(
                            SmallestNetWeight1.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net31)
                        && double.TryParse(
                            MinimumWeight2.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min32)
                        && double.TryParse(
                            SmallestNetWeight2.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net32)
                        && double.TryParse(
                            MinimumWeight3.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var min33)
                        && double.TryParse(
                            SmallestNetWeight3.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var net33)
                        && double.TryParse(
                            SafetyFactor.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."),
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture,
                            out var fs3))
                    {
                        // Any of the three rows exceeding its limit raises the warning. All five
                        // strings of the used rows, plus the factor, must parse before anything
                        // changes.
                        if (min31 > net31 / fs3 || min32 > net32 / fs3 || min33 > net33 / fs3)
                        {
                            HasMinWeighWarning = true;
                            break;
                        }

                        HasMinWeighWarning = false;
                    }

                    break;
            }
        }

        /// <summary>
        ///     Determines whether this instance [can delete tolerance profile].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can delete tolerance profile]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDeleteToleranceProfile()
        {
            // Always true, so the command is enabled in every state. Whether a delete really
            // happens is decided by the confirmation and by Activity.DeleteToleranceProfile.
            return true;
        }


        /// <summary>
        ///     Determines whether this instance can new.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can new; otherwise, <c>false</c>.
        /// </returns>
        public bool CanNew()
        {
            // Always true. The command is never re-queried by this class.
            return true;
        }

        /// <summary>
        ///     Determines whether this instance can select tolerance profile.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can select tolerance profile; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelectToleranceProfile()
        {
            // Always true. Selecting a profile is allowed from any state.
            return true;
        }

        /// <summary>
        ///     Determines whether this instance can reset.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can reset; otherwise, <c>false</c>.
        /// </returns>
        public bool CanReset()
        {
            // Reset is disabled while the activity is starting, waiting to finish, loading to the
            // balance, switching mode, or showing a no-data, connection or wrong-selection
            // message. It is re-queried on each State change.
            return Activity.State != ToleranceProfileState.AwaitingStart
                   && Activity.State != ToleranceProfileState.NoDataFound
                   && Activity.State != ToleranceProfileState.AwaitingNoDataFoundConfirmation
                   && Activity.State != ToleranceProfileState.WaitForFinish
                   && Activity.State != ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation
                   && Activity.State != ToleranceProfileState.AwaitingConnectionErrorConfirmation
                   && Activity.State != ToleranceProfileState.SwitchingMode
                   && Activity.State != ToleranceProfileState.AwaitingWrongSelectionConfirmation;
        }

        /// <summary>
        ///     Determines whether this instance [can undo].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can undo]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            // Defers to the activity's own undo check, except in AwaitingSelectionConfirmation,
            // where undo is always disabled.
            return Activity.State != ToleranceProfileState.AwaitingSelectionConfirmation && Activity.CanUndo();
        }

        /// <summary>
        ///     Determines whether this instance can repeat.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can repeat; otherwise, <c>false</c>.
        /// </returns>
        public bool CanRepeat()
        {
            // Repeat is possible only once the profile has been loaded and the activity is
            // ReadyToFinish.
            return Activity.State == ToleranceProfileState.ReadyToFinish;
        }

        /// <summary>
        ///     Determines whether this instance can back.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can back; otherwise, <c>false</c>.
        /// </returns>
        public bool CanBack()
        {
            // Back is disabled in both selection steps, at the end of the flow, and while a
            // no-data, connection, mode-switch or wrong-selection state is shown.
            return Activity.State != ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation
                   && Activity.State != ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation
                   && Activity.State != ToleranceProfileState.WaitForFinish
                   && Activity.State != ToleranceProfileState.ReadyToFinish
                   && Activity.State != ToleranceProfileState.NoDataFound
                   && Activity.State != ToleranceProfileState.AwaitingNoDataFoundConfirmation
                   && Activity.State != ToleranceProfileState.AwaitingConnectionErrorConfirmation
                   && Activity.State != ToleranceProfileState.SwitchingMode
                   && Activity.State != ToleranceProfileState.AwaitingWrongSelectionConfirmation;
        }

        /// <summary>
        ///     Gets the proceed label.
        /// </summary>
        /// <value>
        ///     The proceed label.
        /// </value>
        public string ProceedLabel
        {
            get
            {
                // The Next button reads "Start" only in AwaitingStart and "Finish" in the terminal
                // and no-data states. Every other state shows "Next". The text is re-raised on
                // each State change.
                switch (Activity.State)
                {
                    case ToleranceProfileState.AwaitingStart:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case ToleranceProfileState.ReadyToFinish:
                    case ToleranceProfileState.WaitForFinish:
                    case ToleranceProfileState.Finished:
                    case ToleranceProfileState.NoDataFound:
                    case ToleranceProfileState.AwaitingNoDataFoundConfirmation:
                    case ToleranceProfileState.AwaitingNoMasterFileDataFoundConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        ///     Gets the instruction.
        /// </summary>
        /// <value>
        ///     The instruction.
        /// </value>
        public Instruction Instruction
        {
            get
            {
                // A new Instruction object is built on every read. It is re-raised on State
                // changes, calibration changes, MinWeighCount changes, tare-limit changes and
                // every CanProceed query.
                switch (Activity.State)
                {
                    case ToleranceProfileState.AwaitingConnectionErrorConfirmation:
                        return new Instruction(Properties.Text.InstrumentBusyError,
                            Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Warning);

                    case ToleranceProfileState.AwaitingStart:
                        return new Instruction(Properties.Text.PleaseWait);

                    case ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation:
                    case ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation:
                        return new Instruction(Properties.Text.SelectToleranceProfileOrCreateNew,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.AwaitingFilterSettingsConfirmation:
                        return new Instruction(Properties.Text.SetWeighingFilters,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.ReadyToFinish:
                    case ToleranceProfileState.WaitForFinish:
                        return new Instruction(Properties.Text.ToleranceProfileDataLoaded);

                    case ToleranceProfileState.SwitchingMode:
                        return new Instruction(Properties.Text.SwitchingToUserModeInstruction);

                    case ToleranceProfileState.AwaitingWithoutMinweighConfirmation:
                        return new Instruction(Properties.Text.ToleranceProfileDataReadyToLoad);

                    case ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation:
                        // _canProceed holds the result of the latest CanProceed query. CanProceed
                        // stores it before raising Instruction, so this check sees the current
                        // enablement.
                        if (HasMinWeighWarning && _canProceed)
                        {
                            return new Instruction(
                                Properties.Text.RequiredSafetyFactorIsNotAchieved + "\n" +
                                Properties.Text.EnterReviewTheMinWeighData,
                                Properties.Text.ConfirmWithNextInstruction,
                                InstructionCharacter.Attention);
                        }

                        return new Instruction(Properties.Text.EnterReviewTheMinWeighData,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.AwaitingNewToleranceProfileCreationConfirmation:
                        return new Instruction(Properties.Text.EnterTheToleranceProfileData,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation:
                        return new Instruction(Properties.Text.EditTheToleranceProfileData,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation:

                        // On an LFT balance, a calibration whose readability does not fit profile
                        // Id 1 (or a missing profile) replaces the normal text with the
                        // reduced-readability warning.
                        if (IsLftCalibrationSelectionError())
                        {
                            return new Instruction(Properties.Text.ReducedReadability, InstructionCharacter.Warning);
                        }

                        return new Instruction(Properties.Text.RewiewSelectCalibration,
                            Properties.Text.ConfirmWithNextInstruction);

                    case ToleranceProfileState.AwaitingToleranceProfileWithoutCalibrationConfirmation:
                        return new Instruction(Properties.Text.RewiewSelectCalibration,
                            Properties.Text.ConfirmWithNextInstruction);


                    case ToleranceProfileState.AwaitingNoCalibrationAvailableConfirmation:
                        return new Instruction(Properties.Text.NoCalibrationAvailable,
                            Properties.Text.ConfirmWithNextInstruction);


                    case ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation:
                        return new Instruction(Properties.Text.SetWeighingFiltersAccordingToTheSurroundingCondition,
                            "");

                    case ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation:
                        return new Instruction(Properties.Text.SaveToleranceProfileToBalance);

                    case ToleranceProfileState.Error:
                        return new Instruction(Properties.Text.ConnectionLostPlease);

                    case ToleranceProfileState.AwaitingNoMasterFileDataFoundConfirmation:
                        return new Instruction(Properties.Text.ActualBalanceTypeNotFoundInMasterFile,
                            Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Warning);

                    case ToleranceProfileState.AwaitingWrongSelectionConfirmation:
                        return new Instruction(Properties.Text.ReadabilityErrorMsg,
                            Properties.Text.ClickNextInstruction,
                            InstructionCharacter.Error);

                    case ToleranceProfileState.NoDataFound:
                    case ToleranceProfileState.AwaitingNoDataFoundConfirmation:
                        return new Instruction(Properties.Text.NoToleranceProfileFound, InstructionCharacter.Warning);

                    default:
                        // Any state not listed returns a single space rather than an empty string.
                        return new Instruction(" ");
                }
            }
        }


        private ICalibration _actCalibration;
        private bool _isDefaultEditable;
        private IToleranceProfileExtended _actToleranceProfileExtended;
        private IMinWeighGroup _actMinWeighGroup;
        /// <summary>
        /// The wrapped activity owns the workflow state and collections. Most properties of this
        /// view model read from it or write through it, and its PropertyChanged events drive this
        /// class.
        /// </summary>
        public readonly ToleranceProfileActivity Activity;
        private readonly IEventNotifier _eventNotifier;
        private UnitEntry _selectedUnitForMinWeighData;
        private string _selectedUnitAsString;
        private bool _isReadabilityEnabled;
        private ObservableCollection<UnitEntry> _selectedUnitsForMinWeighEntry;
        private double _maxMinWeigh;
        private double _maxSmallestNetweight;
        private double _maxUpperLimit;
        private double _minMinWeigh;
        private double _minSmallestNetweight;
        private double _minUpperLimit;
        private bool _isDeleteTextVisible;
        private int _minWeighCount;
        private bool _withWithoutMinWeigh;
        private double _minWeightMaxLimit1;
        /// <summary>
        /// Read only for CoreState, to decide between reconnecting and closing the activity after
        /// connection problems.
        /// </summary>
        private ICore _core;
        private ObservableCollection<UnitEntry> _items; //allowed units
        private ObservableCollection<IExtendedCalibration> _extendedCalibrations;

        private void DefineEditMinWeigh()
        {
            // Enters the min-weigh entry step and marks min-weigh data to be generated and saved
            // with the profile.
            Activity.SetState(ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation);
            WithWithoutMinWeigh = true;
        }

        private bool CanDefineEditMinWeigh()
        {
            return true;
        }

        private bool CanWithoutMinWeigh()
        {
            return true;
        }


        private void WithoutMinWeigh()
        {
            // Skips min-weigh data. With the flag false, HandleStatus does not build
            // GuiMinWeighDataList before saving.
            Activity.SetState(ToleranceProfileState.AwaitingWithoutMinweighConfirmation);
            WithWithoutMinWeigh = false;
        }

        private void WithCalibration()
        {
            // The calibration is cleared first because GenerateExtendedCalibration does nothing
            // while one is chosen. With isSelected true, it preselects the calibration whose Id
            // matches the profile's CalibrationId.
            ActCalibration = null;
            GenerateExtendedCalibration(true);
            Activity.AreDataModified = true;
            Activity.SetState(ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation);
        }

        private bool CanWithCalibration()
        {
            // A null Calibrations collection gives a null count, and comparing it with 0 is false,
            // so the command is disabled.
            return Calibrations?.Count > 0;
        }

        private void NoCalibration()
        {
            // Builds the calibration list with no entry linked to the profile. Because no
            // calibration supplies weighing settings, it then derives them from the service
            // profile or the selected profile.
            ActCalibration = null;
            Activity.AreDataModified = true;
            GenerateExtendedCalibration(false);
            Activity.SetState(ToleranceProfileState.AwaitingToleranceProfileWithoutCalibrationConfirmation);
            WithWithoutMinWeigh = false;
            GenerateWeighingSettings();
        }

        private bool CanNoCalibration()
        {
            return true;
        }

        private void ErrorHandling()
        {
            // Only writes a debug log entry. No state is changed.
            Logger.Debug("Toleranceprofile Errorhandling");
        }


        private async void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // async void handler: the property names are mapped to this view model's
            // notifications. The State case re-queries nine commands. Delete, New, Select,
            // WithoutMinWeigh and DefineEditMinWeigh are not among them.
            switch (e.PropertyName)
            {
                case nameof(Activity.State):
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    BackCommand.RaiseCanExecuteChanged();
                    NoCalibrationCommand.RaiseCanExecuteChanged();
                    WithCalibrationCommand.RaiseCanExecuteChanged();
                    SelectionChangedCommand.RaiseCanExecuteChanged();
                    ToleranceProfileSelectionChangedCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(ActToleranceProfileActivityStateName));
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanChangeSettings));
                    RaisePropertyChanged(nameof(AutoZeroFunctionSettings));
                    break;
                case nameof(Activity.UpperMwLimit1):
                    // Reassigning row two to itself re-runs its setter, which raises
                    // PropertyChanged for row two and re-queries ProceedCommand whenever row one
                    // changes. Row two then chains to row three in the same way.
                    UpperMwLimit2 = UpperMwLimit2;
                    RaisePropertyChanged(nameof(Instruction));
                    // The tare-limit cases return, so HandleStatus does not run for them. Every
                    // other case, and any unlisted property name, falls through to HandleStatus.
                    return;
                case nameof(Activity.UpperMwLimit2):
                    UpperMwLimit3 = UpperMwLimit3;
                    RaisePropertyChanged(nameof(Instruction));
                    return;
                case nameof(Activity.UpperMwLimit3):
                    RaisePropertyChanged(nameof(Instruction));
                    return;
                case nameof(Activity.ActivityCalibrations):
                    RaisePropertyChanged(nameof(Calibrations));
                    break;
                case nameof(Activity.ToleranceProfilesExtended):
                    RaisePropertyChanged(nameof(ToleranceProfilesExtended));
                    break;
                case nameof(Activity.MinWeighSettingsCollection):
                    RaisePropertyChanged(nameof(MinWeighSettingsCollection));
                    break;
                case nameof(Activity.MinWeighGroups):
                    RaisePropertyChanged(nameof(MinWeighGroups));
                    break;
            }


            // Runs after any change that does not return early, not only State changes. While in
            // AwaitingGenerateMinWeighDataConfirmation, such a change clears and reloads the entry
            // fields again.
            await HandleStatus();
        }

        /// <summary>
        ///     Handles the status.
        /// </summary>
        private async Task HandleStatus()
        {

            // Each state block tests the State as it is at that moment. A block that calls
            // SetState moves the activity on, and that change arrives back through the handler.
            if (Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
            {
                // The entry rows are blanked before bounds and stored values are loaded. Clearing
                // each smallest net weight in this state also clears the matching minimum weight
                // through its setter.
                MinimumWeight1 = "";
                MinimumWeight2 = "";
                MinimumWeight3 = "";

                SmallestNetWeight1 = "";
                SmallestNetWeight2 = "";
                SmallestNetWeight3 = "";

                // The lower bounds are 0.000000001. The net weight and tare limits are capped at
                // the balance's total range upper limit in grams. MaxMinWeigh starts at 100 until
                // row one's stored value replaces it.
                MinMinWeigh = 0.000000001;
                MaxMinWeigh = 100;
                MinSmallestNetweight = 0.000000001;
                MaxSmallestNetweight = (double)Activity.TotalRangeDefinition.UpperLimit.Gram;
                MinUpperLimit = 0.000000001;
                MaxUpperLimit = (double)Activity.TotalRangeDefinition.UpperLimit.Gram;

                UpperMwLimit1 = "";
                UpperMwLimit2 = "";
                UpperMwLimit3 = "";

                if (MinWeighGroups != null)
                {
                    try
                    {
                        // The last group whose first setting belongs to the selected profile wins.
                        // ActMinWeighGroup is not cleared before this loop, so with no match an
                        // earlier group is kept. A null profile throws here and lands in the
                        // catch.
                        foreach (var obj in MinWeighGroups)
                        {
                            // works only when you have the linked tolerance profile loaded
                            if (obj.MinWeighSettingsList.Count > 0
                                && obj.MinWeighSettingsList[0].ToleranceProfileId == ActToleranceProfileExtended.Id)
                            {
                                ActMinWeighGroup = obj;
                            }
                        }

                        if (ActMinWeighGroup != null && ActMinWeighGroup.MinWeighSettingsList != null)
                        {
                            // One row is filled per stored setting, written as invariant-culture
                            // strings. For example, two settings fill rows one and two and leave
                            // row three empty. Four settings would fill rows one and two only,
                            // because row three requires a count of exactly 3.
                            MinWeighCount = ActMinWeighGroup.MinWeighSettingsList.Count;
                            WithWithoutMinWeigh = MinWeighCount > 0;

                            if (MinWeighCount >= 1)
                            {
                                UpperMwLimit1 = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighTareValue
                                    .ToString(CultureInfo.InvariantCulture);
                                SmallestNetWeight1 = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighValue
                                    .ToString(CultureInfo.InvariantCulture);
                                // Row one's stored smallest net weight also becomes the
                                // minimum-weight upper bound and MinWeightMaxLimit1.
                                MaxMinWeigh = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighValue;
                                MinWeightMaxLimit1 = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighValue;
                            }

                            if (MinWeighCount >= 2)
                            {
                                UpperMwLimit2 = ActMinWeighGroup.MinWeighSettingsList[1].MinWeighTareValue
                                    .ToString(CultureInfo.InvariantCulture);
                                SmallestNetWeight2 = ActMinWeighGroup.MinWeighSettingsList[1].MinWeighValue
                                    .ToString(CultureInfo.InvariantCulture);
                            }

                            if (MinWeighCount == 3)
                            {
                                UpperMwLimit3 = ActMinWeighGroup.MinWeighSettingsList[2].MinWeighTareValue
                                    .ToString(CultureInfo.InvariantCulture);
                                SmallestNetWeight3 = ActMinWeighGroup.MinWeighSettingsList[2].MinWeighValue
                                    .ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            // Without a linked group, the shared header fields are cleared.
                            // Clearing SafetyFactor here also empties the three minimum weights.
                            WithWithoutMinWeigh = false;
                            ExpansionsFactor = "";
                            SafetyFactor = "";
                            WeighingTolerance = "";
                            CertivicateId = "";
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while searching or loading falls back to one row with
                        // min-weigh switched off.
                        WithWithoutMinWeigh = false;
                        MinWeighCount = 1;
                    }
                }
                else
                {
                    WithWithoutMinWeigh = false;
                    // With no min-weigh groups at all, the step is skipped by moving straight to
                    // the without-min-weigh confirmation.
                    Activity.SetState(ToleranceProfileState.AwaitingWithoutMinweighConfirmation);
                }
            }

            if (Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileCreationConfirmation)
            {
                ActCalibration = null;
                // The setter copies the new object's name, id and settings, and the name is then
                // blanked so the user must enter one.
                ActToleranceProfileExtended = Activity.CreateNewToleranceProfileExtended();
                ToleranceProfileName = "";
            }

            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation)
            {
                // Uses the default isSelected of true. The list is rebuilt only if no calibration
                // is chosen yet.
                GenerateExtendedCalibration();
            }

            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation)
            {
                GenerateWeighingSettings();
            }

            if (Activity.State == ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation)
            {
                // The selected entries' boxed values are converted back to Unit for the save call.
                // The placeholder entry would pass through as Unsupported if it were selected.
                var selectedUnits = new List<Unit>();

                foreach (var unit in SelectedUnits)
                {
                    selectedUnits.Add((Unit)unit.Value);
                }

                // Rows are generated only when min-weigh is enabled and a count exists. Otherwise
                // GuiMinWeighDataList keeps whatever it held before, because only
                // GenerateNewMinWeighData clears it.
                if (MinWeighCount > 0 && WithWithoutMinWeigh)
                {
                    GenerateNewMinWeighData();
                }

                if (ActToleranceProfileExtended != null)
                { ActToleranceProfileExtended.NewToleranceProfileName = ToleranceProfileName; }

                try
                {
                    // On a connector or timeout failure, a connection request is published. If the
                    // core is then connected, the activity restarts through StartAgain and
                    // Proceed; otherwise it is closed. Other exception types are not caught here.
                    await Activity.SaveToleranceProfileAsync(ActToleranceProfileExtended, ActCalibration,
                                        WeighingSetting, selectedUnits, GuiMinWeighDataList, MinWeighCount,
                                        WithWithoutMinWeigh, ActIsDefault);
                }
                catch (ConnectorException)
                {
                    _eventNotifier.Publish(new ConnectionRequiredEvent());

                    // The core state is read immediately after publishing. Whether the request has
                    // reconnected by then depends on the event's subscribers.
                    if (_core.CoreState == CoreState.Connected)
                    {
                        Activity.SetState(ToleranceProfileState.StartAgain);
                        Proceed();
                    }
                    else
                    {
                        Activity.Close();
                        return;
                    }
                }
                catch (TimeoutException)
                {
                    _eventNotifier.Publish(new ConnectionRequiredEvent());

                    if (_core.CoreState == CoreState.Connected)
                    {
                        Activity.SetState(ToleranceProfileState.StartAgain);
                        Proceed();
                    }
                    else
                    {
                        Activity.Close();
                        return;
                    }
                }
            }

            if (Activity.State == ToleranceProfileState.TestMinWeighInternalConfirmantion)
            {
                // The flag and the group are reset first, so a profile without linked data ends up
                // on the without-min-weigh branch.
                WithWithoutMinWeigh = false;
                ActMinWeighGroup = null;

                // Without a profile, a calibration or any groups, the min-weigh decision is
                // skipped and the profile goes straight to loading onto the balance.
                if (ActToleranceProfileExtended != null && ActCalibration != null && MinWeighGroups != null)
                {
                    foreach (var obj in MinWeighGroups)
                    {
                        if (obj.MinWeighSettingsList.Count > 0
                            && obj.MinWeighSettingsList[0].ToleranceProfileId == ActToleranceProfileExtended.Id)
                        {
                            ActMinWeighGroup = obj;
                        }
                    }

                    if (ActMinWeighGroup != null && ActMinWeighGroup.MinWeighSettingsList != null)
                    {
                        MinWeighCount = ActMinWeighGroup.MinWeighSettingsList.Count;
                        WithWithoutMinWeigh = MinWeighCount > 0;
                    }

                    if (!WithWithoutMinWeigh)
                    {
                        Activity.SetState(ToleranceProfileState.AwaitingWithoutMinweighConfirmation);
                    }
                    else
                    {
                        Activity.SetState(ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation);
                        // With linked min-weigh data found, the entry step is entered and the
                        // activity is asked to fetch the linked min-weigh data for the selected
                        // profile.
                        Activity.GetLinkedMinWeigh(ActToleranceProfileExtended);
                    }
                }
                else
                {
                    Activity.SetState(ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation);
                }
            }

            if (Activity.State == ToleranceProfileState.Error)
            {
                // After an error, a connection request is published and the workflow restarts from
                // AwaitingStart through Proceed.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Activity.SetState(ToleranceProfileState.AwaitingStart);
                Proceed();
            }
        }

        private void GenerateExtendedCalibration(bool isSelected = true)
        {
            // Acts only with a selected profile, a calibration list, and no chosen calibration.
            // The whole extended list is rebuilt from scratch each time. If no Id matches,
            // FirstOrDefault leaves ActCalibration null.
            if (ActToleranceProfileExtended != null && Calibrations != null && ActCalibration == null)
            {
                if (isSelected)
                {
                    ActCalibration =
                        Calibrations.FirstOrDefault(x => x.Id == ActToleranceProfileExtended.CalibrationId);
                }

                ExtendedCalibrations = new ObservableCollection<IExtendedCalibration>();

                foreach (var obj in Calibrations)
                {
                    var tempExtendedCal = new ExtendedCalibration();
                    tempExtendedCal.CalibrationDate = obj.CalibrationDate;
                    tempExtendedCal.CertificateId = obj.CertificateId;
                    tempExtendedCal.Description = obj.Description;
                    tempExtendedCal.Id = obj.Id;
                    tempExtendedCal.IsAllowedToDelete = obj.IsAllowedToDelete;
                    tempExtendedCal.NextCalibrationDueDate = obj.NextCalibrationDueDate;
                    if (isSelected)
                    {
                        // The link flag marks the calibration the profile already uses. With
                        // isSelected false, every entry is shown unlinked.
                        tempExtendedCal.IsLinkedWithActualToleranceProfile =
                            (obj.Id == ActToleranceProfileExtended.CalibrationId);
                    }
                    else
                    {
                        tempExtendedCal.IsLinkedWithActualToleranceProfile = false;
                    }

                    tempExtendedCal.Validity = obj.Validity;
                    tempExtendedCal.Type = obj.Type;
                    tempExtendedCal.WeighingSetting = obj.WeighingSetting;
                    ExtendedCalibrations.Add(tempExtendedCal);
                }

                // The explicit raise is needed because the setter fired when the empty collection
                // was assigned, before the entries were added.
                RaisePropertyChanged(nameof(ExtendedCalibrations));
            }
        }

        /// <summary>
        /// Filled only by GenerateNewMinWeighData and read by the save call in HandleStatus.
        /// </summary>
        private List<GuiMinWeighData> GuiMinWeighDataList = new List<GuiMinWeighData>();

        private void GenerateNewMinWeighData()
        {
            GuiMinWeighDataList.Clear();

            // One entry per MinWeighCount row, with a one-based Index string. For example, a count
            // of 2 gives entries "1" and "2", carrying UpperMwLimit1/SmallestNetWeight1 and
            // UpperMwLimit2/SmallestNetWeight2. This requires a selected profile and a selected
            // min-weigh unit, both of which are dereferenced.
            for (var i = 0; i < MinWeighCount; i++)
            {
                var tempObj = new GuiMinWeighData();
                tempObj.CertivicateId = CertivicateId;
                tempObj.Index = (i + 1).ToString();
                tempObj.SafetyFactor = SafetyFactor;
                tempObj.ExpansionFactor = ExpansionsFactor;
                // Tare and net weight share the one unit chosen for min-weigh entry.
                tempObj.TareUnit = (Unit)SelectedUnitForMinWeighData.Value;
                tempObj.SmalestNetWeightUnit = (Unit)SelectedUnitForMinWeighData.Value;
                tempObj.Tolerance = WeighingTolerance;
                tempObj.ToleranceProfileId = ActToleranceProfileExtended.Id.ToString();

                switch (i)
                {
                    case 0:
                        tempObj.TareValue = UpperMwLimit1;
                        tempObj.SmalestNetWeightValue = SmallestNetWeight1;
                        break;
                    case 1:
                        tempObj.TareValue = UpperMwLimit2;
                        tempObj.SmalestNetWeightValue = SmallestNetWeight2;
                        break;
                    case 2:
                        tempObj.TareValue = UpperMwLimit3;
                        tempObj.SmalestNetWeightValue = SmallestNetWeight3;
                        break;
                }

                GuiMinWeighDataList.Add(tempObj);
            }
        }


        /// <summary>
        ///     Proceeds this instance.
        /// </summary>
        private async void Proceed()
        {
            // DoUpdate does work only in the two selection states. In the edit-finish and
            // min-weigh states it returns without changes. It runs before Activity.Proceed, so the
            // units and min-weigh header are built while the selection state is still current.
            if (Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation
                || Activity.State == ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation
                || Activity.State == ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation
                || Activity.State == ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation)
            {
                DoUpdate();
            }

            // The activity advances from the current state, and the resulting State change
            // re-enters this class through _activity_PropertyChanged.
            await Activity.Proceed(Activity.State);
        }

        /// <summary>
        ///     Selections the changed.
        /// </summary>
        private void SelectionChanged()
        {
            // A new calibration drops the remembered min-weigh group and takes over that
            // calibration's weighing setting by reference.
            ActMinWeighGroup = null;
            if (ActCalibration != null)
            {
                WeighingSetting = ActCalibration.WeighingSetting;
            }
        }

        private void ToleranceProfileSelectionChanged()
        {
            // A new profile selection drops the remembered group and copies the profile's name, id
            // and weighing setting. Null values are copied as they are, unlike in the
            // ActToleranceProfileExtended setter.
            ActMinWeighGroup = null;

            if (ActToleranceProfileExtended != null)
            {
                ToleranceProfileName = ActToleranceProfileExtended.Name;
                ToleranceProfileId = ActToleranceProfileExtended.Id;
                WeighingSetting = ActToleranceProfileExtended.WeighingSetting;
            }
        }


        /// <summary>
        ///     Deletes the tolerance profile.
        /// </summary>
        private void DeleteToleranceProfile()
        {
            try
            {
                // ToleranceProfileToDelete must already be set when the command runs. The try
                // covers only raising the prompt, not the awaited delete in the callback. On
                // success both references are cleared; on failure a message names the profile; on
                // cancel only the delete target is cleared.
                DeleteConfirmationRequest.Raise(
                    new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                    {
                        Title = Properties.Text.DeleteToleranceProfile,
                        Content = Properties.Text.DeleteToleranceProfileConfirmation
                    }, async r =>
                    {
                        if (r.Confirmed)
                        {
                            var result = await Activity.DeleteToleranceProfile(ToleranceProfileToDelete);
                            if (result)
                            {
                                ToleranceProfileToDelete = null;
                                ActToleranceProfileExtended = null;
                            }
                            else
                            {
                                OkRequest.Raise(new OkDialog
                                {
                                    Title = Properties.Text.DeleteToleranceProfile,
                                    Content =
                                        string.Format(
                                            Properties.Text
                                                .DeleteToleranceProfileNotPossibleMessage,
                                            ToleranceProfileToDelete.Name)
                                });
                            }
                        }
                        else
                        {
                            ToleranceProfileToDelete = null;
                        }
                    });
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        ///     News the tolerance profile selected.
        /// </summary>
        private void NewToleranceProfileSelected()
        {
            // Clears the unit selection and count before switching state, so the new-profile step
            // starts with nothing selected. It then creates a fresh profile object and refreshes
            // the profile list.
            SelectedUnitsCount = 0;
            SelectedUnits.Clear();
            Activity.SetState(ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation);
            ActToleranceProfileExtended = Activity.CreateNewToleranceProfileExtended();
            Activity.UpdateToleranceProfilesExtended();
            IsDeleteTextVisible = false;
        }


        /// <summary>
        ///     Selects the tolerance profile.
        /// </summary>
        private void SelectToleranceProfile()
        {
            // The state is set first and the selection cleared afterwards, so the
            // ActToleranceProfileExtended setter's proceed re-query already sees the selection
            // state.
            Activity.SetState(ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation);
            ActToleranceProfileExtended = null;
        }

        /// <summary>
        ///     Undoes this instance.
        /// </summary>
        private void Undo()
        {
            // Only re-queries the undo command's own enabled state. No data is changed here.
            UndoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        private async void Reset()
        {
            try
            {
                // A confirmation is shown only when the activity reports unsaved data. Otherwise
                // the reset runs at once. The try covers only starting the prompt or the first
                // await.
                if (Activity.HasUnsavedData == true)
                {
                    DeleteConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                        {
                            Title = PRIRONOR.Calralio.Properties.Text.Reset,
                            Content = PRIRONOR.Calralio.Properties.Text.ResetConfirmationMessage
                        }, async r =>
                        {
                            if (r.Confirmed)
                            {
                                await ResetAllData();
                            }
                        });
                }
                else
                {
                    await ResetAllData();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private async Task ResetAllData()
        {
            // When disconnected, a connection request is published and the state is checked again.
            // If it is still disconnected, the activity is closed instead of reset.
            if (_core.CoreState != CoreState.Connected)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                if (_core.CoreState != CoreState.Connected)
                {
                    Activity.Close();
                    return;
                }
            }

            // After the activity resets, every selection this class holds is cleared. DoUpdate
            // then rebuilds the unit lists only if the reset left the activity in a selection
            // state.
            await Activity.Reset();
            IsDeleteTextVisible = false;
            ActMinWeighGroup = null;
            ActCalibration = null;
            ActToleranceProfileExtended = null;
            ActIsDefault = false;
            DoUpdate();
        }

        /// <summary>
        ///     Repeats this instance.
        /// </summary>
        private async void Repeat()
        {
            // Repeat prepares the activity and then proceeds immediately from whatever state that
            // leaves.
            Activity.Repeat();
            await Activity.Proceed(Activity.State);
        }

        private void WeighingSettingsSelectionChanged()
        {
            // Weighing-setting edits count as unsaved only in the filter-settings step.
            if (Activity.State == ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation)
                Activity.HasUnsavedWeighingSettingsData = true;
        }

        private async Task Back()
        {
            // The chosen calibration is always dropped when going back. When leaving the edit
            // step, name and default flag are restored from the profile, which discards unsaved
            // edits to them.
            ActCalibration = null;

            if (Activity.State == ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation
                && ActToleranceProfileExtended != null)
            {
                if (ActToleranceProfileExtended.Name != null)
                    ToleranceProfileName = ActToleranceProfileExtended.Name;
                ActIsDefault = ActToleranceProfileExtended.IsDefault;
            }

            // The connection check comes before Activity.Back, so a lost connection closes the
            // activity rather than stepping back.
            if (_core.CoreState != CoreState.Connected)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                if (_core.CoreState != CoreState.Connected)
                {
                    Activity.Close();
                    return;
                }
            }

            await Activity.Back(Activity.State);

            // Landing on either selection step clears the current profile and hides the delete
            // text. The profile list is re-raised in every case.
            if (Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation
                || Activity.State == ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation)
            {
                IsDeleteTextVisible = false;
                ActToleranceProfileExtended = null;
            }

            RaisePropertyChanged(nameof(ToleranceProfilesExtended));
        }

        private bool IsLftCalibrationSelectionError()
        {
            // Reports an error only on an LFT balance with a chosen calibration. It returns true
            // when the profile is missing, or when the profile has Id 1 and the calibration's
            // readability is not R1D. With a calibration chosen, this is the exact opposite of
            // LftRulesPassed.
            if (ActCalibration == null)
            {
                return false;
            }

            if (!Activity.IsLftBalance)
            {
                return false;
            }

            if ((ActToleranceProfileExtended != null && ActToleranceProfileExtended.Id != 1)
                || ((ActToleranceProfileExtended != null && ActToleranceProfileExtended.Id == 1)
                    && ActCalibration.WeighingSetting.Readability == Readability.R1D))
            {
                return false;
            }

            return true;
        }

        private bool LftRulesPassed()
        {
            // Non-LFT balances always pass. On an LFT balance, any profile other than Id 1 passes,
            // and Id 1 passes only with an R1D calibration. A missing profile fails.
            if (!Activity.IsLftBalance)
            {
                return true;
            }


            if ((ActToleranceProfileExtended != null && ActToleranceProfileExtended.Id != 1))
            {
                return true;
            }


            if ((ActToleranceProfileExtended != null && ActCalibration != null && ActToleranceProfileExtended.Id == 1)
                    && ActCalibration.WeighingSetting.Readability == Readability.R1D)
            {
                return true;
            }

            return false;
        }

        private void GenerateWeighingSettings()
        {
            // Starts from the service profile's setting, or a new default when there is none. A
            // selected profile's setting then replaces it by reference.
            WeighingSetting = Activity.ServiceToleranceProfile?.WeighingSetting ?? new WeighingSetting();

            if (ActToleranceProfileExtended != null)
                WeighingSetting = ActToleranceProfileExtended.WeighingSetting;

            if (ActToleranceProfileExtended != null && ActToleranceProfileExtended.Id == 1)
            {
                // Profile Id 1 forces R1D readability on the current object and locks the
                // readability choice. The explicit raise is needed because the setter ignores the
                // same reference. Any other profile unlocks the choice.
                WeighingSetting.Readability = Readability.R1D;
                RaisePropertyChanged(nameof(WeighingSetting));
                IsReadabilityEnabled = false;
            }
            else
            {
                IsReadabilityEnabled = true;
            }
        }

        private void DoUpdate()
        {
            // Builds the unit list with a leading Unsupported placeholder labelled
            // select/deselect. Each allowed unit follows, labelled with its enum name and its
            // abbreviation in parentheses. The mass units also go into the min-weigh unit list as
            // the same entry instances.
            if (Activity.State == ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation
                || Activity.State == ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation)
            {
                var tempSelectedUnits = new ObservableCollection<UnitEntry>();
                var fakeUnit = new UnitEntry { Value = Unit.Unsupported, ValueName = Properties.Text.SelectDeselect };
                tempSelectedUnits.Add(fakeUnit);
                SelectedUnitsForMinWeighEntry = new ObservableCollection<UnitEntry>();

                if (Activity.AllowedUnits != null)
                {
                    foreach (var obj in Activity.AllowedUnits)
                    {
                        tempSelectedUnits.Add(new UnitEntry
                        {
                            Value = obj,
                            ValueName = obj + " (" + UnitMethods.LocaleInvariantAbbreviation(obj) + ")"
                        });

                        if (obj == Unit.Milligram || obj == Unit.Gram || obj == Unit.Kilogram || obj == Unit.Carat
                            || obj == Unit.Microgram || obj == Unit.Ton)
                        {
                            SelectedUnitsForMinWeighEntry.Add(tempSelectedUnits.LastOrDefault());
                        }
                    }
                }

                try
                {
                    // MinWeighGroups is enumerated without a null check. A null collection or any
                    // other failure lands in the catch and falls back to one row. ActMinWeighGroup
                    // is not cleared here, so callers that need a fresh lookup clear it first.
                    foreach (var obj in MinWeighGroups)
                    {
                        // works only when you have the linked tolerance profile loaded
                        if (obj.MinWeighSettingsList.Count > 0 && ActToleranceProfileExtended != null
                            && obj.MinWeighSettingsList[0].ToleranceProfileId == ActToleranceProfileExtended.Id)
                        {
                            ActMinWeighGroup = obj;
                        }
                    }

                    if (ActMinWeighGroup != null)
                    {
                        MinWeighCount = ActMinWeighGroup.MinWeighSettingsList.Count;
                        // The shared header fields come from the group's first setting, formatted
                        // with the invariant culture.
                        CertivicateId = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighCertivicateId;
                        WeighingTolerance = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighAccurcy
                            .ToString(CultureInfo.InvariantCulture);
                        SafetyFactor = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighSavetyFactor
                            .ToString(CultureInfo.InvariantCulture);
                        ExpansionsFactor = ActMinWeighGroup.MinWeighSettingsList[0].MinWeighExpansionFactor
                            .ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        MinWeighCount = 1;
                    }
                }
                catch (Exception)
                {
                    MinWeighCount = 1;
                }

                Items = tempSelectedUnits;
                var unitAvailable = new ObservableCollection<UnitEntry>();

                // Rebuilds the selection from the profile's allowed units, matched to Items by
                // value. The selected entries are therefore the same instances as in Items, and
                // units missing from Items are dropped.
                if (ActToleranceProfileExtended?.AllowedUnits != null)
                {
                    foreach (var allowedUnit in ActToleranceProfileExtended.AllowedUnits)
                    {
                        var unit = Items.FirstOrDefault(x => Equals(x.Value, allowedUnit));
                        if (unit != null)
                        {
                            unitAvailable.Add(unit);
                        }
                    }
                }

                SelectedUnits = unitAvailable;
            }
        }

        private void OpenSop()
        {
            // Opens the same document whose availability HasOpenSop reports.
            _mediaManager.OpenDocument("SopSetupToleranceProfileForXprXsrBalances");
        }
    }
}
