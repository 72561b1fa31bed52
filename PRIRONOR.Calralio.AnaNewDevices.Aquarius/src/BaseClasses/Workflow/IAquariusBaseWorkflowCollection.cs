/*
 * Observable collection of workflows, with initialization through IInitializable and a lookup of
 * the workflow that follows a given one.
 */
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public interface IAquariusBaseWorkflowCollection : IInitializable, IUniqueExtension
    {
        ObservableCollection<IAquariusBaseWorkflow> List { get; }
        IAquariusBaseWorkflow GetNextWorkflow(IAquariusBaseWorkflow currentWorkflow);
    }
}
