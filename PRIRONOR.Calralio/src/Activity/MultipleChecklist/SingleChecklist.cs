/*
 * A checklist section that adds nothing to its base type and has only two constructors, both
 * forwarding to it.
 */
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    /// <summary>
    /// Concrete section with no extra behaviour; both constructors forward unchanged to the base.
    /// </summary>
    public class SingleChecklist : SingleBaseChecklist, ISingleBaseChecklist
    {
        /// <summary>
        /// Fills the report table id, both column titles and the section name with empty strings,
        /// and leaves the section collapsed.
        /// </summary>
        public SingleChecklist(string identifier, IChecklistItems checklistItems) : this(identifier, checklistItems, "", "", "", "", false) { }

        public SingleChecklist(string identifier, IChecklistItems checklistItems,
            string tableIdForReport, string column1TitleForReport = "", string column2TitleForReport = "", string sectionName = "", bool isExpanded = false) : base(identifier, checklistItems, tableIdForReport, column1TitleForReport, column2TitleForReport, sectionName, isExpanded) { }
    }
}
