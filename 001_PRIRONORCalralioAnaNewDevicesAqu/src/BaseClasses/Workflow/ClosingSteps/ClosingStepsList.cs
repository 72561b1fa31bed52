namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    /// <summary>
    ///     The Closing Steps list used to store the list outside the assemblies.
    /// </summary>
    public class ClosingStepsList : IClosingStepsList
    {
    }
}
