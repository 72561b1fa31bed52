/*
 * Presents a CreateRecordBaseActivity to the view as instruction text, a button label and a
 * proceed command. It listens for the activity's State changes and then re-raises notifications
 * for every state-derived property and refreshes the command's CanExecute. Running the command
 * calls ProceedAsync, which moves the activity one step forward.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.CreateRecord
{
    public class CreateRecordBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly CreateRecordBaseActivity _activity;

        public string Name
        {
            get { return _activity.Name; }
        }

        public bool IsInstructionVisible
        {
            get { return _activity.State == CreateRecordState.WaitForCreating; }
        }

        /// <summary>
        /// Derived view models can replace the text shown while waiting; the texts for the other
        /// states are fixed in Instruction.
        /// </summary>
        protected virtual string WaitForCreationInstructionText
        {
            get { return WorkflowBaseText.ClickNextToCreateTheReport; }
        }


        public virtual Instruction Instruction
        {
            get
            {
                // States without a case, namely UserHasNoRights (also named Error) and
                // CertificateCreationMissingFiles, make this getter throw
                // ArgumentOutOfRangeException.
                switch (_activity.State)
                {
                    case CreateRecordState.WaitForCreating:
                        return new Instruction(WaitForCreationInstructionText);
                    case CreateRecordState.Creating:
                        return new Instruction(WorkflowBaseText.PleaseWait);
                    case CreateRecordState.Created:
                        return new Instruction(WorkflowBaseText.ReportIsSuccessfullySendToDsmMyWork, InstructionCharacter.CheckMark);
                    case CreateRecordState.CreatingFailed:
                        return new Instruction(WorkflowBaseText.ReportCreationFailed, InstructionCharacter.Cross);
                    case CreateRecordState.Finished:
                        return new Instruction("");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public virtual string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    // After creation succeeds or fails, the next press finishes the activity, so
                    // the label becomes Finish.
                    case CreateRecordState.Created:
                    case CreateRecordState.CreatingFailed:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }

        public DelegateCommand ProceedCommand { get; }

        public CreateRecordBaseActivityViewModel(CreateRecordBaseActivity activity)
        {
            _activity = activity;

            // CanProceed is queried again only when the State handler below calls
            // RaiseCanExecuteChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes matter, since every property refreshed here is derived from it.
            if (e.PropertyName == "State")
            {
                ProceedCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("IsInstructionVisible");
            }
        }

        private async void Proceed()
        {
            await _activity.ProceedAsync();
        }

        protected virtual bool CanProceed()
        {
            // The button is disabled during creation and after Finished. For example, in Created
            // it is enabled and labelled Finish.
            return _activity.State != CreateRecordState.Finished &&
                   _activity.State != CreateRecordState.Creating;
        }
    }
}
