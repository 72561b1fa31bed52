/*
 * Describes a next-steps list by the checklist items it shows and a method that creates an array
 * of checklist item options.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using System.Collections.Generic;
using Prism.Commands;

namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    public interface IDefineNextStepsList
    {
        IEnumerable<IChecklistItem> Checklist { get; }
        IChecklistItemOption[] CreateOptions();
    }
}
