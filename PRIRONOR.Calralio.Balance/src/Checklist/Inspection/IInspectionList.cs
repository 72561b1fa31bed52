using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Balance.Checklist.Inspection
{
    /// <summary>
    /// Inspection checklist extension concrete interface
    /// </summary>
    public interface IInspectionList : IUniqueExtension
    {
        /// <summary>
        /// Gets the checklist items of the checklist
        /// </summary>
        /// <value>The checklist items</value>
        IEnumerable<IChecklistItem> Checklist { get; }

        /// <summary>
        /// CreateOptions returns a new array of options on every call.
        /// </summary>
        IChecklistItemOption[] CreateOptions();
    }
}
