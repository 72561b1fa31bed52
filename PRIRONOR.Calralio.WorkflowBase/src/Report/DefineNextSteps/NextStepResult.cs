/*
 * Gives the outcomes that can be chosen for a workflow's next step. None is the zero value and is
 * labelled with the select-option prompt.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    public enum NextStepResult
    {
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "SelectOption")]
        None,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "Suspend")]
        Suspend,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "Continue")]
        Continue,
        [Display(ResourceType = typeof(Text), Name = "Finish")]
        Finish,
        /// <summary>
        /// Unlike the members above, this member and the next carry no Display attribute and so
        /// have no localized label.
        /// </summary>
        FinishWithoutMaintenance,
        RepeatAdjustment
    }
}
