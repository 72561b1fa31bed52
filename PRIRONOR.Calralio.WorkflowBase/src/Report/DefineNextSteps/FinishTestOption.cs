/*
 * Gives the choices for finishing a test: none, as-found or as-left. None shows the workflow base
 * select-option prompt, while the two test options take their labels from the shared text
 * resources.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    public enum FinishTestOption
    {
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "SelectOption")]
        None,
        [Display(ResourceType = typeof(Text), Name = "AsFound")]
        AsFoundTest,
        [Display(ResourceType = typeof(Text), Name = "AsLeft")]
        AsLeftTest
    }
}
