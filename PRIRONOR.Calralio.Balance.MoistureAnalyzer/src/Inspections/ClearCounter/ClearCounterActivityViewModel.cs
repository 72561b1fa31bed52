/*
 * Presents a counter-clearing activity to the view: it exposes the activity's counters, lets the
 * user mark which ones to clear, and drives a single Proceed command through the activity's
 * states. The view model listens to the activity and to each counter, and turns their change
 * events into refreshed bindings and a re-evaluated command. Proceed downloads while the state is
 * Ready or Error and finishes in ReadyToFinish. The state alone decides the instruction text, the
 * button label and whether selection is allowed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter
{
    public class ClearCounterActivityViewModel : ObservableObject, IViewModel
    {
        #region Constructors

        public ClearCounterActivityViewModel(ClearCounterActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Handlers are attached to the counters present now, and again to the counters of
            // each later reload.
            foreach (var counter in Counters)
            {
                counter.PropertyChanged += Counter_PropertyChanged;
            }
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        /// <summary>
        /// Any change on a counter, in practice its Clear flag, can change both AllSelected and
        /// CanProceed, so both are re-evaluated.
        /// </summary>
        private void Counter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(AllSelected));
            ProceedCommand.RaiseCanExecuteChanged();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Shared by all instances; Proceed logs here any failure that is not a connector error.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State drives Instruction, CanSelect, ProceedLabel and CanProceed, so each dependent
            // binding is refreshed together.
            if (e.PropertyName == nameof(_activity.State))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(CanSelect));
                RaisePropertyChanged(nameof(AllSelected));
                RaisePropertyChanged(nameof(ProceedLabel));
            }

            // A change to the counter list re-attaches the counter handlers.
            if (e.PropertyName == nameof(_activity.Counters))
            {
                foreach (var counter in Counters)
                {
                    // Removing before adding keeps a counter that is already attached from
                    // receiving the handler twice.
                    counter.PropertyChanged -= Counter_PropertyChanged;
                    counter.PropertyChanged += Counter_PropertyChanged;
                }
                RaisePropertyChanged(nameof(Counters));
                RaisePropertyChanged(nameof(AllSelected));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Events

        #region Fields

        private readonly ClearCounterActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Reads through to the activity on every access, so it reflects the activity's current
        /// list.
        /// </summary>
        public IEnumerable<Counter> Counters => _activity.Counters; 
        #endregion Fields

        #region Properties
        /// <summary>
        /// True only when every counter is marked, and true for an empty list because All returns
        /// true then. Example: with three counters of which two are marked, the getter gives false;
        /// setting true marks all three, and each Counter raises its own change, which refreshes
        /// AllSelected and the command through Counter_PropertyChanged.
        /// </summary>
        public bool AllSelected
        {
            get => Counters.All(counter => counter.Clear);
            set
            {
                foreach (var counter in Counters)
                {
                    counter.Clear = value;
                }
            }
        }

        public string Name => _activity.Name;

        #endregion Properties

        #region Commands

        public DelegateCommand ProceedCommand { get; }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Chosen from the activity state alone; a state without a case throws
        /// ArgumentOutOfRangeException, so a new ClearCounterState value needs a case here.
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
                        return new Instruction(Text.CountersClearedInstruction, InstructionCharacter.Checkmark);
                    case ClearCounterState.Error:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Question);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Error shares the Ready branch, so after a failed download the same button starts another
        /// download; Downloading does nothing, and CanProceed already disables the command in that
        /// state.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case ClearCounterState.Ready:
                    case ClearCounterState.Error:
                        await _activity.Download();
                        break;
                    case ClearCounterState.ReadyToFinish:
                        _activity.Finish();
                        break;
                    case ClearCounterState.Downloading:
                        break;
                  }
            }
            catch (ConnectorException)
            {
                // A connector failure is published as an event asking for a connection; this catch
                // has to stay ahead of the general one.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
       }

        /// <summary>
        /// Finish appears only in ReadyToFinish; every other state, Error included, shows Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case ClearCounterState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:                      
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        public bool CanSelect => _activity.State == ClearCounterState.Ready || _activity.State == ClearCounterState.Error;
        /// <summary>
        /// Example: in Ready with counters marked false and true the command is enabled; with none
        /// marked, or with no counters, it stays disabled until ReadyToFinish.
        /// </summary>
        private bool CanProceed()
        {
            if ((_activity.State == ClearCounterState.Ready || _activity.State == ClearCounterState.Error) && Counters.Any(counter => counter.Clear))
            {
                return true;
            }
            if (_activity.State == ClearCounterState.ReadyToFinish)
            { 
                return true;
            }

            return false;
        }

        #endregion Methods
    }
}
