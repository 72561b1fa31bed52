/*
 * Drives the view of a report-creation activity: texts come from the activity, and the
 * instruction, proceed label and instruction visibility are all derived from its State. The view
 * model listens to the activity's PropertyChanged and, when State changes, re-raises those derived
 * properties and refreshes the proceed command. Validation errors also refresh that command,
 * because CanProceed requires that there are none.
 */
using Prism.Commands;
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport
{
    public class CreateReportActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly CreateReportActivity _activity;

        public string Name => _activity.Name;
        protected string WaitForCreationInstructionText => _activity.WaitForCreationInstructionText;

        protected string CreatingInstructionText => _activity.CreatingInstructionText;

        protected string CreatedInstructionText => _activity.CreatedInstructionText;
        protected string CreatingFailedInstructionText => _activity.CreatingFailedInstructionText;

        public string UserHasNoRightsInstructionText => _activity.UserHasNoRightsInstructionText;
        protected string FinishedInstructionText => _activity.FinishedInstructionText;

        protected string ProceedLabelCreated => _activity.ProceedLabelCreated;

        protected string ProceedLabelDefault => _activity.ProceedLabelDefault;

        public string InstructionTitle => _activity.InstructionTitle;

        public string InstructionClickNext => _activity.InstructionClickNext;
        public string InstructionGoToDsm => _activity.InstructionGoToDsm;
        public bool IsRemarkVisible => _activity.IsRemarkVisible;

        /// <summary>
        /// Stored through the base class's property store; the constructor registers it against the
        /// activity under the same name.
        /// </summary>
        public string Remark
        {
            get { return GetProperty<string>(nameof(Remark)); }
            set { SetProperty(nameof(Remark), value); }
        }

        /// <summary>
        /// True only while the state is WaitForCreating.
        /// </summary>
        public bool IsInstructionVisible => _activity.State == CreateReportState.WaitForCreating;

        /// <summary>
        /// Maps each of the six listed states to its text; Created gets the Check character, and
        /// CreatingFailed and UserHasNoRights get the Error character. Any other state throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case CreateReportState.WaitForCreating:
                        return new Instruction(WaitForCreationInstructionText);
                    case CreateReportState.Creating:
                        return new Instruction(CreatingInstructionText);
                    case CreateReportState.Created:
                        return new Instruction(CreatedInstructionText, InstructionCharacter.Check);
                    case CreateReportState.CreatingFailed:
                        return new Instruction(CreatingFailedInstructionText, InstructionCharacter.Error);
                    case CreateReportState.Finished:
                        return new Instruction(FinishedInstructionText);
                    case CreateReportState.UserHasNoRights:
                        return new Instruction(UserHasNoRightsInstructionText, InstructionCharacter.Error);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Created, CreatingFailed and UserHasNoRights use the created label; every other state,
        /// such as WaitForCreating, uses the default one.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case CreateReportState.Created:
                    case CreateReportState.CreatingFailed:
                    case CreateReportState.UserHasNoRights:
                        return ProceedLabelCreated;
                    default:
                        return ProceedLabelDefault;
                }
            }
        }

        public DelegateCommand ProceedCommand { get; }

        public CreateReportActivityViewModel(CreateReportActivity activity)
        {
            if (activity == null) { throw new ArgumentNullException(nameof(activity)); }
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;

            // CanProceed is re-evaluated only when RaiseCanExecuteChanged is called, hence the
            // ErrorsChanged hook below and the State handler.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ErrorsChanged += (s, e) => ProceedCommand.RaiseCanExecuteChanged();

            RegisterProperty<string>(_activity, nameof(Remark));
        }

        /// <summary>
        /// Instruction, ProceedLabel, IsInstructionVisible and the command's executability all
        /// depend on State, so they are refreshed together; changes to other properties are
        /// ignored.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CreateReportActivity.State))
            {
                ProceedCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(IsInstructionVisible));
            }
        }

        /// <summary>
        /// Returns to the command at the first incomplete await while ProceedAsync carries on.
        /// </summary>
        private async void Proceed() => await _activity.ProceedAsync();

        /// <summary>
        /// Blocks proceeding while creation runs, after Finished, and while validation errors
        /// exist; for example, CreatingFailed with no errors allows it, under the created label.
        /// </summary>
        protected virtual bool CanProceed() => _activity.State != CreateReportState.Finished && _activity.State != CreateReportState.Creating && !HasErrors;
    }
}
