/*
 * Adds no members; gives the base Aquarius workflow collection contract a separate DPump type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest.Data
{
    public interface IDPumpFunctionalTestWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
