namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal.Workflow.ServiceData {
    /// <summary>
    /// The service data workflow of these balances' maintenance: the one its maintenance executable
    /// takes.
    /// </summary>
    public interface IServiceDataWorkflow : Calralio.Balance.Workflow.ServiceData.IServiceDataWorkflow {
    }
}
