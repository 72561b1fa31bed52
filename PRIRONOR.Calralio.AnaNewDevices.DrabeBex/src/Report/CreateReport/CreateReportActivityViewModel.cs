/*
 * View model for the create-report step. It exposes the shared CreateReportSettings values as
 * validatable properties and adapts the instruction and proceed label to the activity state.
 * Proceeding is blocked while any registered property has errors, and every error change makes the
 * proceed command query its state again.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using PRIRONOR.Calralio.Style.Controls;
    using PRIRONOR.Calralio.WorkflowBase.CreateRecord;

    using System;
    using System.ComponentModel;

    using PRIRONOR.Calralio.WorkflowBase.Properties;

    using Properties;
    using Prism.Commands;

    public class CreateReportActivityViewModel : CreateRecordBaseActivityViewModel
    {
        private readonly CreateReportActivity _activity;

        public string NextServiceDate
        {
            get => GetProperty<string>();
            set
            {
                // Null is turned into an empty string before the value is passed on.
                string nextServiceDate = value ?? string.Empty;

                SetProperty(nextServiceDate);
                RaisePropertyChanged(nameof(NextServiceDate));
            }
        }

        public string Type
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string SerialNumber
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string SwVersion
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string Remarks
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// A failed creation shows the failure text with a cross. Every other state falls back to
        /// the base instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                if (_activity.State == CreateRecordState.CreatingFailed)
                {
                    return new Instruction(DrabeBexText.ReportCreationFailed, InstructionCharacter.Cross);
                }

                return base.Instruction;
            }
        }

        /// <summary>
        /// The label follows the activity state, so after a failure the proceed button reads
        /// Suspend instead of Next.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case CreateRecordState.Created:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case CreateRecordState.CreatingFailed:
                        return PRIRONOR.Calralio.Properties.Text.Suspend;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// Forwarded from the activity, whose value subclasses may override.
        /// </summary>
        public bool ShowServiceDates => _activity.ShowServiceDates;

        public CreateReportActivityViewModel(CreateReportActivity activity)
            : base(activity)
        {
            // Guards the registrations below, which read activity.Settings.
            if (activity == null) throw new ArgumentNullException(nameof(activity));

            this._activity = activity;

            // Registers each property against the same Settings object the activity reads when it
            // writes the report.
            RegisterProperty<string>(activity.Settings, nameof(CreateReportSettings.NextServiceDate));
            RegisterProperty<string>(activity.Settings, nameof(CreateReportSettings.Type));
            RegisterProperty<string>(activity.Settings, nameof(CreateReportSettings.SerialNumber));
            RegisterProperty<string>(activity.Settings, nameof(CreateReportSettings.SwVersion));
            RegisterProperty<string>(activity.Settings, nameof(CreateReportSettings.Remarks));

            // Workaround: Propagate changes in error state to the ProceedCommand
            ErrorsChanged += CreateMcCertificateActivityViewModel_ErrorsChanged;
        }

        /// <summary>
        /// Proceeding needs both the base rule and the absence of validation errors.
        /// </summary>
        protected override bool CanProceed()
        {
            return !HasErrors && base.CanProceed();
        }

        /// <summary>
        /// Raises CanExecuteChanged so that CanProceed, which reads HasErrors, is evaluated again.
        /// </summary>
        private void CreateMcCertificateActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }
    }
}
