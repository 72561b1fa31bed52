/*
 * Groups checklist items with a title key, a flag for showing the title and one array of options;
 * every member is read-only.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    /// <summary>
    /// Summary description for IChecklistItems.
    /// </summary>
    public interface IChecklistItems : IUniqueExtension
    {
        string TitleNameKey
        {
            get;
        }

        bool ShowTitle
        {
            get;
        }
        
        IEnumerable<IChecklistItem> Checklist
        {
            get;
        }

        /// <summary>
        /// Group-level options, separate from the Options array that each IChecklistItem exposes.
        /// </summary>
        IChecklistItemOption[] Options
        {
            get;
        }
    }
}
