/*
 * Data modification states, covering editing, reset readiness, loading, error and finish.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public enum ModifyDataState
    {
        Initializing,
        Editing,
        ReadyToReset,
        Loading,
        Error,
        Finished
    }
}
