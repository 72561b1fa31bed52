/*
 * Defines the five as-left test chapter states and a workflow contract, built from the shared
 * workflow interfaces, that exposes the current state read-only.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest
{
    using System.ComponentModel;

    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Test chapter states
    /// </summary>
    public enum AsLeftTestState
    {
        /// <summary>
        /// InitialTesting to Retesting are 0 to 4, and each alias below maps onto exactly one of
        /// them, so the aliases add no new values.
        /// </summary>
        InitialTesting,
        RepairOption,
        AdjustmentOption,
        Adjusting,
        Retesting,
        // The names the DropLet balances (part 017) use.
        TestInitialized = InitialTesting, TestChecking = RepairOption, AdjustmentsInitialized = AdjustmentOption, AdjustmentsChecking = Adjusting, TestShowingMadeAdjustments = Retesting
    }

    public interface IAsLeftTestBaseWorkflow : IWorkflow, ICompletable, INamed, IInitializable, IDataProducer, INotifyPropertyChanged
    {
        AsLeftTestState State { get; }
    }

}
