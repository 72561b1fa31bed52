/*
 * Settable data holder for IChecklistItems: a title key, a show-title flag, the checklist items
 * and an array of options.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public class ChecklistItems : IChecklistItems
    {
        public string TitleNameKey { get; set; }
        public bool ShowTitle { get; set; }
        public IEnumerable<IChecklistItem> Checklist { get; set; }
        public IChecklistItemOption[] Options { get; set; }
    }
}
