namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    /// <summary>
    /// The visual checks and cleaning items of the instrument.
    /// </summary>
    public interface IInstrumentChecklist : IChecklistItems
    {
    }
}
