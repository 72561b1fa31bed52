/*
 * Presents an external sensitivity adjustment activity to the view. It derives visibility and
 * editability flags from Activity.State, binds string fields to the activity's settings, and
 * advances the activity through Proceed. The activity must be an
 * ExternalSensitivityAdjustmentActivityBase, because the constructor and most members cast it to
 * that type. Changes to the activity's properties and to its Issues collection raise the dependent
 * properties and re-evaluate ProceedCommand. Proceed calls Start when NotStarted, StartAsync when
 * AwaitingSettingsConfirmation and Finish when ReadyToFinish.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
    public abstract class ExternalSensitivityAdjustmentActivityViewModelBase : SensitivityAdjustmentActivityViewModelBase
    {
        private readonly IMediaManager _mediaManager;

        public bool SettingsVisible => Activity.State == SensitivityAdjustmentState.NotStarted || Activity.State == SensitivityAdjustmentState.AwaitingSettingsConfirmation;

        public override bool ResultsVisible => Activity.State == SensitivityAdjustmentState.ReadyToFinish;

        /// <summary>
        /// Besides the ReadyToFinish state, this also requires an Ok result and the inherited
        /// HasCorrectionValue flag.
        /// </summary>
        public bool DifferenceVisible => Activity.State == SensitivityAdjustmentState.ReadyToFinish && Activity.Result == ExecutorResult.Ok && HasCorrectionValue;

        public bool HasConventionalWeight => ((ExternalSensitivityAdjustmentActivityBase) Activity).UsingConventional;

        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// The reference weight is editable even while the activity has errors. The conventional
        /// weight and the tolerance additionally require the activity to have no errors.
        /// </summary>
        public bool CanChangeReferenceWeight =>
            Activity.State == SensitivityAdjustmentState.AwaitingSettingsConfirmation;

        public bool CanChangeRefWeightConventional =>
            Activity.State == SensitivityAdjustmentState.AwaitingSettingsConfirmation &&
            !((ExternalSensitivityAdjustmentActivityBase) Activity).HasErrors;

        public bool CanChangeToleranceWeight => Activity.State == SensitivityAdjustmentState.AwaitingSettingsConfirmation &&
                                                !((ExternalSensitivityAdjustmentActivityBase)Activity).HasErrors;

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// Returns true only in NotStarted, AwaitingSettingsConfirmation or ReadyToFinish, with no
        /// view-model errors and an ErrorState of NoError or InstrumentBusy.
        /// </summary>
        public override bool CanProceed()
        {
            //Allow dcl use if error state = instrument busy
            if ((Activity.State == SensitivityAdjustmentState.NotStarted ||
                 Activity.State == SensitivityAdjustmentState.AwaitingSettingsConfirmation ||
                 Activity.State == SensitivityAdjustmentState.ReadyToFinish)
                && !HasErrors &&
                (ErrorState == BaseClasses.Sensitivity.Adjustment.ErrorState.NoError ||
                 ErrorState == BaseClasses.Sensitivity.Adjustment.ErrorState.InstrumentBusy))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reset is allowed in every state except these four. For example, LoadExternalWeight and
        /// ReadyToFinish both allow a reset.
        /// </summary>
        public override bool CanReset()
        {
            return Activity.State != SensitivityAdjustmentState.NotStarted
                   && Activity.State != SensitivityAdjustmentState.SwitchingMode
                   && Activity.State != SensitivityAdjustmentState.AwaitingApprovedModeSwitch
                   && Activity.State != SensitivityAdjustmentState.SettingsConfirmed;
        }

        public Unit DisplayUnit => ((ExternalSensitivityAdjustmentActivityBase) Activity).Settings.MeasurementUnit;

        /// <summary>
        /// After each edit, ProceedCommand's can-execute is re-evaluated, so the Proceed button
        /// reflects the new value.
        /// </summary>
        public string ReferenceWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public WeightClass WeightClass
        {
            get { return GetProperty<WeightClass>(); }
            set { SetProperty(value); }
        }

        public string ConventionalWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                // Leading and trailing plus and minus signs are stripped before storing, so "-200"
                // is stored as "200". The value must be non-null because Trim is called on it.
                value = value.Trim(new char[] {'+', '-'});

                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string Tolerance
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public Weight Difference => ((ExternalSensitivityAdjustmentActivityBase) Activity).Difference;

        public Weight Deviation => ((ExternalSensitivityAdjustmentActivityBase) Activity).Deviation;

        public override Instruction Instruction
        {
            get
            {
                Instruction baseInstruction = base.Instruction;
                // A non-empty instruction from the base class takes priority over the
                // state-specific ones below.
                if (baseInstruction.Text != string.Empty)
                {
                    return baseInstruction;
                }

                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.AwaitingSettingsConfirmation:

                        return new Instruction(Properties.Text.ConfirmAdjustmentSettingsInstruction,
                            Properties.Text.ClickStartInstruction);

                    case SensitivityAdjustmentState.LoadExternalWeight:
                        // The conventional weight string is followed directly by the unit
                        // abbreviation, with no space between them.
                        var loadReferenceWeightMessageUnits = ConventionalWeight + DisplayUnit.LocaleInvariantAbbreviation();

                        return new Instruction(string.Format(Properties.Text.PleaseLoadReferenceWeightInstruction, loadReferenceWeightMessageUnits));

                    default:
                        return new Instruction("");
                }
            }
        }

        public ExternalSensitivityAdjustmentActivityViewModelBase(SensitivityAdjustmentActivityBase activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier)
        {
            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));

            this._mediaManager = mediaManager;

            // When the unit is not supported, no properties are registered, so these string fields
            // stay unlinked from the activity settings.
            if (DisplayUnit.IsSupported())
            {
                // Strings are parsed into Weight in DisplayUnit on the way in and formatted with
                // ToString(DisplayUnit, true) on the way out, and a null weight becomes a null
                // string. The property names must match the settings' own property names.
                RegisterProperty<Weight, string>(
                    ((ExternalSensitivityAdjustmentActivityBase) Activity).Settings, "ReferenceWeight", 
                    str => Weight.FromString(str, DisplayUnit),
                    weight => weight?.ToString(DisplayUnit, true));

                RegisterProperty<Weight, string>(
                    ((ExternalSensitivityAdjustmentActivityBase) Activity).Settings, "ConventionalWeight",
                    str => Weight.FromString(str, DisplayUnit),
                    weight => weight?.ToString(DisplayUnit, true));

                RegisterProperty<Weight, string>(
                    ((ExternalSensitivityAdjustmentActivityBase) Activity).Settings, "Tolerance",
                    str => Weight.FromString(str, DisplayUnit),
                    weight => weight?.ToString(DisplayUnit, true));

                RegisterProperty<WeightClass>(((ExternalSensitivityAdjustmentActivityBase)Activity).Settings, nameof(WeightClass));
            }

            OpenSopCommand = new DelegateCommand(OpenSop);
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

            ((System.Collections.Specialized.INotifyCollectionChanged)((ExternalSensitivityAdjustmentActivityBase)Activity).Issues).CollectionChanged
                += ExternalSensitivityAdjustmentActivityViewModel_CollectionChanged;
        }

        private void ExternalSensitivityAdjustmentActivityViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The base handler runs first. A State change then refreshes every state-derived flag that
        /// is not computed in the base, and an ErrorState change refreshes Instruction.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base._activity_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(Activity.State):
                    RaisePropertyChanged("SettingsVisible");
                    RaisePropertyChanged("DifferenceVisible");
                    RaisePropertyChanged("CanChangeReferenceWeight");
                    RaisePropertyChanged("CanChangeRefWeightConventional");
                    RaisePropertyChanged("CanChangeToleranceWeight");
                    break;
                case nameof(Activity.Result):
                    RaisePropertyChanged("Result");
                    break;
                case nameof(Activity.ErrorState):
                    RaisePropertyChanged(nameof(Instruction));
                    break;
            }
        }

        /// <summary>
        /// Proceed is async void, so its exceptions cannot reach the caller and are caught here. A
        /// ConnectorException also publishes ConnectionRequiredEvent before logging. States other
        /// than the three listed do nothing.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.NotStarted: // Start the activity
                        ((ExternalSensitivityAdjustmentActivityBase) Activity).Start();
                        break;

                    case SensitivityAdjustmentState.AwaitingSettingsConfirmation:
                        // When the settings differ from the specification, the inherited
                        // ResetToModelValues is called before the adjustment starts.
                        if (((ExternalSensitivityAdjustmentActivityBase) Activity).Settings.HasModifications)
                        {
                            ResetToModelValues();
                        }

                        await Activity.StartAsync();
                        break;

                    case SensitivityAdjustmentState.ReadyToFinish:
                        Activity.Finish();
                        break;
                }
            }
            catch (ConnectorException ex)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        private void OpenSop()
        {
            // The document is requested by this fixed key string.
            _mediaManager.OpenDocument("TestProceduresSOPDocumentNumber");
        }
    }
}
