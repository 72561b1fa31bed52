/*
 * Describes a checklist item by index, identifier, text and text key, with options that carry the
 * select-all flag.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
  public interface IChecklistItemWithCheckAllVisibility
  {
    string Index { get; }

    string Identifier { get; }

    string Text { get; }

    string TextKey { get; }

    IChecklistItemOptionWithCheckAllVisibility[] Options { get; }
  }
}
