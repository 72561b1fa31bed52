/*
 * Checklist item with only an index, identifier, text key and options; it adds nothing to its base
 * beyond implementing ISimpleChecklistItem.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class SimpleChecklistItem : ChecklistItemWithCheckAllVisibility, ISimpleChecklistItem
    {
        public SimpleChecklistItem(string index, string identifier, string textKey, IChecklistItemOptionWithCheckAllVisibility[] options)
            : base(index, identifier, textKey, options)
        {
            
        }
    }
}
