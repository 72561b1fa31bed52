/*
 * Shows a user rights error instruction when the report activity is in the Error state, which it
 * enters when the rights check fails. Otherwise it uses the base instruction.
 */
#region Using Directives

using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.Properties;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.CreateSmartCheckReport
{
    public class CreateSmartCheckReportActivityViewModel : CreateRecordBaseActivityViewModel
    {
        /// <summary>
        /// Holds the same activity passed to the base, typed as CreateSmartCheckReportActivity so
        /// its State can be read.
        /// </summary>
        private readonly CreateSmartCheckReportActivity _activity;

        #region Instruction

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case CreateRecordState.Error:
                        return new Instruction(WorkflowBaseText.CertificateUserRightsError, InstructionCharacter.Error);
                    default:
                        return base.Instruction;
                }
            }
        }

        #endregion

        #region Construction

        public CreateSmartCheckReportActivityViewModel(CreateSmartCheckReportActivity activity) :
            base(activity)
        {
            _activity = activity;
        }

        #endregion
    }
}
