/*
 * Connects the pipette tolerance view to PipetteToleranceActivity. The tolerance choices and
 * selection pass straight through. The instruction text, edit flag and proceed command state are
 * derived from the activity's State and re-raised whenever the activity reports a State change.
 * Proceeding runs the activity's Finish and turns a connection failure into a
 * ConnectionRequiredEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public class PipetteToleranceActivityViewModel : ObservableObject, IViewModel
    {
        private readonly PipetteToleranceActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public string Name => _activity.Name;

        public PipetteToleranceActivityViewModel(PipetteToleranceActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            // This subscription is how Instruction, CanEdit and the command's enabled state follow
            // the activity.
            _activity.PropertyChanged += _activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        public Instruction Instruction
        {
            get
            {
                // Initialized shows no instruction and Error shows a stop instruction; any State
                // value not listed here throws.
                switch (_activity.State)
                {
                    case PipetteToleranceState.Initialized:
                        return null;
                    case PipetteToleranceState.Ready:
                        return new Instruction(Properties.DropLetText.PipetteToleranceInstruction);
                    case PipetteToleranceState.Downloading:
                        return new Instruction(Text.DownloadingDataInstruction);
                    case PipetteToleranceState.Error:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Stop);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public IEnumerable<int> ToleranceOptions => _activity.ToleranceOptions;

        public int SelectedTolerance
        {
            get
            {
                return _activity.Tolerance;
            }
            set
            {
                // The activity throws ArgumentOutOfRangeException for values outside its option
                // list.
                _activity.Tolerance = value;
            }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PipetteToleranceActivity.State))
            {
                // Refresh UI
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(CanEdit));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public bool CanEdit => _activity.State == PipetteToleranceState.Ready;

        public DelegateCommand ProceedCommand { get; }

        private async void Proceed()
        {
            // Other exceptions end here; the activity has already set State to Error before
            // rethrowing, which the view shows as the stop instruction.
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only Ready enables the command, so it is disabled while downloading and after an error.
        /// </summary>
        private bool CanProceed()
        {
            return _activity.State == PipetteToleranceState.Ready;
        }
    }
}
