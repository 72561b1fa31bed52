/*
 * Exposes SystemNumberActivity to the view and turns its state machine into a single Proceed
 * command. In ReadyState or ErrorState the command starts editing, in EditState it saves, and in
 * ReadyToFinishState it finishes the step.
 */
using System;
using System.Threading;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber
{
    public class SystemNumberActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly SystemNumberActivity _activity;

        public SystemNumberActivityViewModel(SystemNumberActivity activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            // Each activity change is forwarded under the same property name. Instruction and the
            // command's enabled state are refreshed as well, because both depend on State.
            _activity.PropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(e.PropertyName);
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
            };
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        public string Name => _activity.Name;

        public SystemNumberActivityState State => _activity.State;

        public string SystemNumberEvaluationUnit => _activity.SystemNumberEvaluationUnit;

        public string SystemNumberModule => _activity.SystemNumberModule;

        public string NewSystemNumberModule
        {
            get => _activity.NewSystemNumberModule;
            set => _activity.NewSystemNumberModule = value;
        }

        /// <summary>
        /// The entry prompt shows while editing or after an error, and the title shows otherwise.
        /// </summary>
        public Instruction Instruction => _activity.State == SystemNumberActivityState.EditState || _activity.State == SystemNumberActivityState.ErrorState
            ? new Instruction(Text.EnterTheCorrectSystemNumber)
            : new Instruction(Text.SystemNumberTitle);

        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// The command is disabled during initialization, mode switching and approval waits, and
        /// after the step has finished or cannot continue.
        /// </summary>
        private bool CanProceed() => _activity.State == SystemNumberActivityState.ReadyState || _activity.State == SystemNumberActivityState.EditState
            || _activity.State == SystemNumberActivityState.ErrorState || _activity.State == SystemNumberActivityState.ReadyToFinishState;

        /// <summary>
        /// Nothing awaits this async void handler, so exceptions are logged here and not rethrown.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case SystemNumberActivityState.ReadyState:
                    case SystemNumberActivityState.ErrorState:
                        _activity.Edit();
                        break;
                    case SystemNumberActivityState.EditState:
                        // Saves run with CancellationToken.None, so they cannot be cancelled from
                        // this screen.
                        await _activity.SaveAsync(CancellationToken.None);
                        break;
                    case SystemNumberActivityState.ReadyToFinishState:
                        _activity.Finish();
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
