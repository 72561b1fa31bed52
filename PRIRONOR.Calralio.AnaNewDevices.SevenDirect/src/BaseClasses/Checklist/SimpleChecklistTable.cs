/*
 * Checklist table whose title key defaults to an empty string; all behaviour comes from
 * ChecklistTable.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class SimpleChecklistTable : ChecklistTable
    {
        public SimpleChecklistTable(ChecklistTableData checklistTable, string tableTitleKey = "")
            : base(checklistTable, tableTitleKey)
        {
        }
    }
}
