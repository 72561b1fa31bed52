/*
 * Exposes the clear-counter activity to the view. It turns the activity's State into an
 * instruction, a button label and whether counters can be selected. It also drives one proceed
 * command that either starts the reset or finishes. It listens to the activity and to every
 * Counter, so changes to selection or state refresh the command and the bound properties.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using System;
    using System.Linq;
    using Connector;
    using Logging;
    using Prism.Commands;
    using Properties;
    using Style.Controls;

    public class ClearCounterActivityViewModel : ObservableObject, IViewModel
    {
        private readonly ClearCounterActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private static readonly ILogger Logger = new Logger();

        public string Name { get { return _activity.Name; } }

        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Any state outside the four handled values throws when the view reads this property.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case ClearCounterState.Ready:
                        return new Instruction(Text.ClearCounterInstruction);
                    case ClearCounterState.Downloading:
                        return new Instruction(Text.DownloadingDataInstruction);
                    case ClearCounterState.ReadyToFinish:
                        return new Instruction(Text.CountersClearedInstruction, InstructionCharacter.Check);
                    case ClearCounterState.Error:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Warning);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public ClearCounterActivityViewModel(ClearCounterActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            // The activity's Counters must already be set, which happens on activation; otherwise
            // the loop below throws on null.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Handlers are attached to the Counter objects present when the view model is
            // built, and again to the counters of each later reload.
            foreach (var counter in Counters)
            {
                counter.PropertyChanged += Counter_PropertyChanged;
            }
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        /// <summary>
        /// Any change on any counter can change both AllSelected and whether proceeding is allowed.
        /// </summary>
        private void Counter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("AllSelected");
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("CanSelect");
                RaisePropertyChanged("AllSelected");
                RaisePropertyChanged("ProceedLabel");
            }
            if (e.PropertyName == "Counters")
            {
                foreach (var counter in Counters)
                {
                    // Removing before adding keeps exactly one subscription when the same Counter
                    // object is seen again.
                    counter.PropertyChanged -= Counter_PropertyChanged;
                    counter.PropertyChanged += Counter_PropertyChanged;
                }
                RaisePropertyChanged("Counters");
                RaisePropertyChanged("AllSelected");
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public System.Collections.Generic.IEnumerable<Counter> Counters => _activity.Counters;

        public bool AllSelected
        {
            // True for an empty list, because All holds on no elements.
            get { return Counters.All(counter => counter.Clear); }
            set
            {
                foreach (var counter in Counters)
                {
                    counter.Clear = value;
                }
            }
        }

        /// <summary>
        /// Returns void because it is a command handler. Every exception must be caught here, since
        /// none can reach a caller. A ConnectorException from the reset calls publishes a
        /// connection event, and anything else is only logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case ClearCounterState.Ready:
                    // Error proceeds the same way as Ready, so proceeding again retries the whole
                    // reset with the current selection.
                    case ClearCounterState.Error:
                        await _activity.Download();
                        break;
                    case ClearCounterState.ReadyToFinish:
                        _activity.Finish();
                        break;
                }
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Ready or Error requires at least one counter marked Clear. For example, with none
        /// selected the button stays disabled until one box is checked. ReadyToFinish always allows
        /// proceeding, and Downloading never does.
        /// </summary>
        private bool CanProceed()
        {
            if ((_activity.State == ClearCounterState.Ready || _activity.State == ClearCounterState.Error) && Counters.Any(counter => counter.Clear))
                return true;
            return _activity.State == ClearCounterState.ReadyToFinish;
        }

        /// <summary>
        /// Selection is locked while downloading and after success.
        /// </summary>
        public bool CanSelect => _activity.State == ClearCounterState.Ready || _activity.State == ClearCounterState.Error;

        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case ClearCounterState.ReadyToFinish:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }
    }
}
