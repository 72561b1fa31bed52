/*
 * Checklist item that carries a second text and its key alongside its own text and key.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
  public interface IChecklistItemWithAdditionalText : IChecklistItemWithCheckAllVisibility
  {
    string AdditionalText { get; }

    string AdditionalTextKey { get; }
  }
}
