/*
 * Supplies the checklist items of the closing steps as an enumerable of IChecklistItem.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    public interface IClosingStepsList : IUniqueExtension
    {
        IEnumerable<IChecklistItem> Checklist { get; }
    }
}
