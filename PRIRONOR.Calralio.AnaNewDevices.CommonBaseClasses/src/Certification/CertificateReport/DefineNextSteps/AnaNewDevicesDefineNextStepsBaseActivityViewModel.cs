using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps
{
    /// <seealso cref="PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps.DefineNextStepsBaseActivityViewModel" />
    public abstract class AnaNewDevicesDefineNextStepsBaseActivityViewModel : DefineNextStepsBaseActivityViewModel
    {
        private readonly AnaNewDevicesDefineNextStepsBaseActivity _activity;

        /// <summary>
        /// Gets a value indicating whether this instance can edit.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </value>
        public override bool CanEdit => !_activity.HasChecksumError && base.CanEdit;

        /// <summary>
        /// Gets the define next steps instruction.
        /// </summary>
        /// <value>
        /// The define next steps instruction.
        /// </value>
        public virtual string DefineNextStepsInstruction => CommonBaseClassesText.DefineNextStepsInstruction;

        /// <summary>
        /// Gets the instruction.
        /// </summary>
        /// <value>
        /// The instruction.
        /// </value>
        public override Instruction Instruction
        {
            get
            {
                // The checksum error takes priority over every state-specific instruction.
                if (_activity.HasChecksumError)
                {
                    return new Instruction(CommonBaseClassesText.ActivityChecksumError, InstructionCharacter.Warning);
                }

                switch (_activity.State)
                {
                    // These states, including the file read and write errors, show the plain
                    // define-next-steps text.
                    case ChecklistActivityState.AwaitingStart:
                    case ChecklistActivityState.UnableToWriteCompletedTasksToFile: 
                    case ChecklistActivityState.UnableToReadCompletedTasksFromFile:
                        return new Instruction(DefineNextStepsInstruction);
                    default:
                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can proceed].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can proceed]; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanProceed()
        {
            // A checksum error always allows proceeding, so the failed activity can still
            // complete.
            return _activity.HasChecksumError || base.CanProceed();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesDefineNextStepsBaseActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public AnaNewDevicesDefineNextStepsBaseActivityViewModel(AnaNewDevicesDefineNextStepsBaseActivity activity) : base(activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        protected override async void Proceed()
        {
            // This tests State rather than HasChecksumError; both are set together in
            // InitializeChecksumError.
            if (_activity.State == ChecklistActivityState.ChecksumError)
            {
                // async void means an exception from Finish is not returned to the caller.
                await _activity.Finish();
            }
            else
            {
                base.Proceed();
            }
        }
    }
}
