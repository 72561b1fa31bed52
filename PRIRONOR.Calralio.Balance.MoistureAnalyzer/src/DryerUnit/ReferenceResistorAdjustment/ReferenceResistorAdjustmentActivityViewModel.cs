/*
 * Turns the state of a reference resistor adjustment activity into what its view shows and can do:
 * the formatted Reading and Difference, a Proceed and a Reset command, the Proceed button label
 * and an Instruction. All of these are computed on read from the activity's State and ErrorState.
 * A change of either property re-queries both commands and raises change notices for the derived
 * properties. Proceed either starts the activity or forwards to its Proceed method; exceptions
 * from starting are logged and not rethrown, and a connector error also publishes a
 * ConnectionRequiredEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    /// <summary>
    /// View model of the reference resistor adjustment: Proceed starts the activity's run and then confirms each step
    /// it waits for; Reset stops a run and returns to the start.
    /// </summary>
    public class ReferenceResistorAdjustmentActivityViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Shared by all instances; used only to log exceptions from Proceed.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// The wait the cooling texts name in seconds: the 10 minutes of LetDryerUnitToCoolDown.
        /// </summary>
        private const int CoolDownSeconds = 600;

        private readonly ReferenceResistorAdjustmentActivity _activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when starting fails with a connector error.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Both arguments are checked before anything is subscribed, so a null never leaves a
        /// half-wired view model.
        /// </summary>
        public ReferenceResistorAdjustmentActivityViewModel(ReferenceResistorAdjustmentActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += _activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            // Reset goes straight to the activity; CanReset decides when it is enabled.
            ResetCommand = new DelegateCommand(_activity.Reset, CanReset);
        }

        public string Name => _activity.Name;

        public IEnumerable<IChecklistItem> Checklist => _activity.Checklist;

        /// <summary>
        /// Four decimals in the current culture, then a space and the centigrade symbol: 23.5 reads
        /// "23.5000" in a culture with a decimal point and "23,5000" in one with a comma.
        /// </summary>
        public string Reading => _activity.Reading.ToString("0.0000", CultureInfo.CurrentCulture) + " " + Text.CentigradeSymbol;

        /// <summary>
        /// Formatted like Reading; neither is re-announced on its own change, only when State or
        /// ErrorState changes.
        /// </summary>
        public string Difference => _activity.Difference.ToString("0.0000", CultureInfo.CurrentCulture) + " " + Text.CentigradeSymbol;

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// At Start the run is started; the states the run waits in are confirmed (the started reference calibration
        /// only once its check has stopped with an error).
        /// </summary>
        public bool CanProceed()
        {
            switch (_activity.State)
            {
                case ResistorAdjustmentState.Start:
                case ResistorAdjustmentState.AwaitingReferenceResistorCalibration:
                case ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment:
                case ResistorAdjustmentState.TemperatureResistorAdjustmentDone:
                case ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment:
                case ResistorAdjustmentState.AmbientTemperatureAdjustmentDone:
                case ResistorAdjustmentState.ReferenceResistorCalibrationDone:
                    return true;
                case ResistorAdjustmentState.ReferenceResistorCalibrationStarted:
                    return _activity.ErrorState != ErrorState.NoError;
                // Every other state, including the mode switch, the running Started steps and
                // Finished, disables Proceed.
                default:
                    return false;
            }
        }

        public bool CanReset()
        {
            // Compares the enum's numeric order: only states declared strictly after SwitchingMode
            // and before Finished allow a reset, so reordering ResistorAdjustmentState changes
            // this rule.
            return _activity.State > ResistorAdjustmentState.SwitchingMode && _activity.State < ResistorAdjustmentState.Finished;
        }

        public string ProceedLabel
        {
            get
            {
                // Start shows Start, AmbientTemperatureAdjustmentDone and
                // ReferenceResistorCalibrationDone show Finish, and every other state, even one
                // where Proceed is disabled, shows Next.
                switch (_activity.State)
                {
                    case ResistorAdjustmentState.Start:
                        return Calralio.Properties.Text.Start;
                    case ResistorAdjustmentState.AmbientTemperatureAdjustmentDone:
                    case ResistorAdjustmentState.ReferenceResistorCalibrationDone:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// An error of the last check takes the place of the step's instruction.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                // The two temperature warnings and the failed temperature adjustment format
                // CoolDownSeconds, 600, into their text.
                switch (_activity.ErrorState)
                {
                    case ErrorState.DryerUnitNotAmbientTemperature:
                        return new Instruction(string.Format(MoistureAnalyzerText.DryerUnitNotAmbientTemperatureError, CoolDownSeconds), InstructionCharacter.Warning);
                    case ErrorState.TemperatureKitNotAmbientTemperature:
                        return new Instruction(string.Format(MoistureAnalyzerText.TemperatureKitNotAmbientTemperatureError, CoolDownSeconds), InstructionCharacter.Warning);
                    case ErrorState.NoReferenceResistor:
                        return new Instruction(MoistureAnalyzerText.NoReferenceResistorError, MoistureAnalyzerText.InstallReferenceResistor, InstructionCharacter.Warning);
                    case ErrorState.NoTemperatureKit:
                        return new Instruction(MoistureAnalyzerText.NoTemperatureKitError, MoistureAnalyzerText.InstallTemperatureKit, InstructionCharacter.Warning);
                    case ErrorState.ReferenceResistorMounted:
                        return new Instruction(MoistureAnalyzerText.ReferenceResistorMountedError, InstructionCharacter.Warning);
                    case ErrorState.ReferenceResistorCalibrationFailed:
                        return new Instruction(MoistureAnalyzerText.ReferenceResistorCalibrationFailedError, InstructionCharacter.ErrorMark);
                    case ErrorState.TemperatureResistorAdjustmentFailed:
                        return new Instruction(MoistureAnalyzerText.TemperatureResistorAdjustmentFailedError,
                            string.Format(MoistureAnalyzerText.TemperatureResistorAdjustmentInstruction, CoolDownSeconds), InstructionCharacter.ErrorMark);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                }

                // NoError, and any error not listed above, falls through to the text for the
                // current state.
                switch (_activity.State)
                {
                    case ResistorAdjustmentState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case ResistorAdjustmentState.SwitchingMode:
                    case ResistorAdjustmentState.ReferenceResistorCalibrationStarted:
                    case ResistorAdjustmentState.TemperatureResistorAdjustmentStarted:
                    case ResistorAdjustmentState.AmbientTemperatureAdjustmentStarted:
                        return new Instruction(Text.PleaseWait);
                    case ResistorAdjustmentState.Start:
                        return new Instruction(MoistureAnalyzerText.ClickStartCalibration);
                    case ResistorAdjustmentState.AwaitingReferenceResistorCalibration:
                        return new Instruction(MoistureAnalyzerText.ReferenceResistorCalibrationInstruction);
                    case ResistorAdjustmentState.TemperatureResistorAdjustmentDone:
                        return new Instruction(MoistureAnalyzerText.TemperatureResistorAdjustmentSuccess, InstructionCharacter.CheckMark);
                    case ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment:
                        return new Instruction(MoistureAnalyzerText.AmbientTemperatureAdjustmentInstruction);
                    case ResistorAdjustmentState.AmbientTemperatureAdjustmentDone:
                        return new Instruction(MoistureAnalyzerText.AmbientTemperatureAdjustmentSuccess, InstructionCharacter.CheckMark);
                    case ResistorAdjustmentState.ReferenceResistorCalibrationDone:
                        return new Instruction(MoistureAnalyzerText.ReferenceResistorCalibrationPassed, InstructionCharacter.CheckMark);
                    default:
                        // States not listed above, Finished among them, get an instruction with
                        // empty text.
                        return new Instruction(string.Empty);
                }
            }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State and ErrorState feed the derived properties, so other activity notices are
            // ignored; a change of either re-queries both commands and refreshes all four derived
            // properties.
            if (e.PropertyName == nameof(_activity.State) || e.PropertyName == nameof(_activity.ErrorState))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(Reading));
                RaisePropertyChanged(nameof(Difference));
            }
        }

        /// <summary>
        /// The run goes on until the activity finishes or is reset; a lost connection asks for a new one.
        /// </summary>
        private async void Proceed()
        {
            // Any state other than Start forwards the press to the activity; CanProceed decides
            // which states can reach this point.
            if (_activity.State != ResistorAdjustmentState.Start)
            {
                _activity.Proceed();
                return;
            }

            // Being async void, the method must not let exceptions escape, since they would go to
            // the synchronization context instead of a caller; every exception from the run is
            // logged here.
            try
            {
                await _activity.StartAsync();
            }
            catch (ConnectorException exception)
            {
                // A lost connection also asks the application, through the event notifier, for a
                // new connection before the error is logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(exception);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }
    }
}
