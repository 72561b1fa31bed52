/*
 * Makes ChecklistItemBase instantiable, passing every argument through, with items editable unless
 * told otherwise.
 */
namespace PRIRONOR.Calralio.Activity.Checklist
{
    public class ChecklistItem : ChecklistItemBase
    {
        public ChecklistItem(string index, string identifier, string textKey, IChecklistItemOption[] options, bool isEditable = true) : base(index, identifier, textKey, options, isEditable) { }
    }
}
