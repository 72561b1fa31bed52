using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.ServiceData
{
    /// <summary>
    /// The service data part of a balance maintenance: the steps that close the service with its
    /// data.
    /// </summary>
    public interface IServiceDataWorkflow : IWorkflow
    {
    }
}
