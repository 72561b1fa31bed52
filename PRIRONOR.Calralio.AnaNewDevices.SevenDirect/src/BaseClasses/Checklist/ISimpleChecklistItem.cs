namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    /// <summary>
    /// A checklist item with no behaviour beyond its text and options.
    /// </summary>
    public interface ISimpleChecklistItem : IChecklistItemWithCheckAllVisibility
    {
    }
}
