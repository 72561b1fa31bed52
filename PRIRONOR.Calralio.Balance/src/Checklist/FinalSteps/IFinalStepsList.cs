using System.Collections.Generic;

using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Balance.Checklist.FinalSteps
{
    /// <summary>
    /// In service final steps checklist extension concrete interface
    /// </summary>
    public interface IFinalStepsList : IUniqueExtension
    {
        /// <summary>
        /// Gets the checklist items of the checklist
        /// </summary>
        /// <value>The checklist items</value>
        IEnumerable<IChecklistItem> Checklist { get; }
    }
}
