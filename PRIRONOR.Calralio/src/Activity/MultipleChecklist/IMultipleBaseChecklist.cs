/*
 * Bundles several checklist groups, each an IChecklistItems, into one read-only sequence exposed
 * as an IUniqueExtension.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    /// <summary>
    /// Summary description for IMultipleBaseChecklist.
    /// </summary>
    public interface IMultipleBaseChecklist : IUniqueExtension
    {
        IEnumerable<IChecklistItems> ChecklistList
        {
            get;
        }
    }
}
