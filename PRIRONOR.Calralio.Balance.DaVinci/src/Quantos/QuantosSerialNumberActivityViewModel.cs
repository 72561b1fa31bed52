/*
 * Adapts QuantosSerialNumberActivity for the view: it exposes the activity's serial numbers, maps
 * its state to an instruction and drives Proceed through a command. Any PropertyChanged from the
 * activity re-raises every dependent property and re-evaluates the command, so state changes made
 * inside the activity reach the view without further wiring.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    ///     Provides a ViewModel for the QuantosSerialNumberActivityViewModel
    /// </summary>
    public class QuantosSerialNumberActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly QuantosSerialNumberActivity _activity;
        private static readonly ILogger Logger = new Logger();
        /// <inheritdoc />
        public QuantosSerialNumberActivityViewModel(QuantosSerialNumberActivity activity)
        {
            _activity = activity;

            // CanProceed is queried again when either new number changes on the activity, in
            // addition to the explicit refresh in _activity_PropertyChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed)
                .ObservesProperty(() => activity.NewQ3SerialNumber)
                .ObservesProperty(() => activity.NewQS30SerialNumber);
            
            // Links these properties to the activity's properties of the same name through the
            // inherited base class, which also provides the HasErrors flag read by CanProceed.
            RegisterProperty<string>(_activity, nameof(_activity.NewQ3SerialNumber));
            RegisterProperty<string>(_activity, nameof(_activity.NewQS30SerialNumber));
            _activity.PropertyChanged += _activity_PropertyChanged;
        }
        /// <inheritdoc />
        public string Name => _activity.Name;

        /// <summary>
        ///     Gets the ProceedCommand.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        public string CurrentQ3SerialNumber => _activity.CurrentQ3SerialNumber;
        public string CurrentQS30SerialNumber => _activity.CurrentQS30SerialNumber;

        public string NewQ3SerialNumber
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }
        public string NewQS30SerialNumber
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }
        /// <inheritdoc />
        public Instruction Instruction
        {
            get
            {
                // Editing shows the serial-number instruction, ErrorState shows the
                // download-failed text marked as an error, and the other listed states show an
                // empty instruction; ReadyState falls to the default and throws.
                switch (_activity.ActQuantosSetSerialNumberState)
                {
                    case QuantosSerialNumberActivity.QuantosSetSerialNumberState.EditState:
                        return new Instruction(Text.SerialNumberInstruction);
                    case QuantosSerialNumberActivity.QuantosSetSerialNumberState.FinishedState:
                    case QuantosSerialNumberActivity.QuantosSetSerialNumberState.ReadyToFinishState :
                    case QuantosSerialNumberActivity.QuantosSetSerialNumberState.InitializeState:
                        return new Instruction("");
                    case QuantosSerialNumberActivity.QuantosSetSerialNumberState.ErrorState:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Error);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        ///     Determines whether the activity can proceed.
        /// </summary>
        public bool CanProceed()
        {
            // && binds tighter than ||, so this reads as (EditState and no validation errors) or
            // ErrorState. In ErrorState the command is enabled regardless of errors, and pressing
            // it returns to editing.
            return _activity.ActQuantosSetSerialNumberState == QuantosSerialNumberActivity.QuantosSetSerialNumberState.EditState
                   && HasErrors == false ||
                   _activity.ActQuantosSetSerialNumberState ==
                   QuantosSerialNumberActivity.QuantosSetSerialNumberState.ErrorState;
        }

        /// <summary>
        /// This is async void, so every exception must be caught here: cancellation is ignored and
        /// anything else is logged. The activity's EditState step turns its own failures into
        /// ErrorState, so what arrives here is mainly the ArgumentOutOfRangeException for other
        /// states.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (OperationCanceledException) { }

            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <inheritdoc />
        public string ProceedLabel => PRIRONOR.Calralio.Properties.Text.Finish;

        public bool HasSampleChanger => _activity.HasSampleChanger;
        /// <summary>
        /// Runs for every activity property change regardless of its name, so it also fires on each
        /// state assignment.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CurrentQ3SerialNumber));
            RaisePropertyChanged(nameof(CurrentQS30SerialNumber));
            RaisePropertyChanged(nameof(NewQ3SerialNumber));
            RaisePropertyChanged(nameof(NewQS30SerialNumber));
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
        }

    }
}
