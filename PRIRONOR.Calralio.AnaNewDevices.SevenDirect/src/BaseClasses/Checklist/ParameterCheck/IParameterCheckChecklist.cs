namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck
{
    /// <summary>
    /// The parameter checks, each with a check text and the outcome it requires.
    /// </summary>
    public interface IParameterCheckChecklist : IChecklistItems
    {
    }
}
