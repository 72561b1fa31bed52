/*
 * Presents the factory language activity to a view. It passes the language list and selection
 * through to the activity, picks an instruction from the activity's state and enables editing and
 * proceeding based on that state. Every property change on the activity re-evaluates the proceed
 * command, CanEdit and Instruction. Proceeding calls the activity's Finish, turns a connector
 * failure into a connection-required event and logs any other error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class FactoryLanguageActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();

        protected readonly FactoryLanguageActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public string Name
        {
            get { return _activity.Name; }
        }

        public virtual Instruction Instruction
        {
            get
            {
                // Editing and Finished share the normal instruction, and Error shows the failed
                // style. Any other state throws.
                switch (_activity.State)
                {
                    case FactoryLanguageState.Editing:
                    case FactoryLanguageState.Finished:
                        return new Instruction(Text.FactoryLanguageInstruction);
                    case FactoryLanguageState.Downloading:
                        return new Instruction(Text.DownloadingDataInstruction);
                    case FactoryLanguageState.Error:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Failed);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public IEnumerable<Language> SupportedLanguages
        {
            get { return _activity.SupportedLanguages; }
        }

        public DelegateCommand ProceedCommand { get; }

        public FactoryLanguageActivityViewModel(FactoryLanguageActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;


            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CanEdit));
            RaisePropertyChanged(nameof(Instruction));
        }

        public Language SelectedLanguage
        {
            get { return _activity.SelectedLanguage; }
            // Writes straight to the activity; this view model raises no notification for
            // SelectedLanguage.
            set { _activity.SelectedLanguage = value; }
        }

        /// <summary>
        /// An async void command handler, so exceptions are caught here rather than reaching the
        /// command.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        public bool CanEdit
        {
            // Error also counts as editable, so the language can be changed and Proceed used again
            // after a failed download.
            get { return _activity.State == FactoryLanguageState.Editing || _activity.State == FactoryLanguageState.Error; }
        }

        private bool CanProceed()
        {
            return CanEdit;
        }
    }
}
