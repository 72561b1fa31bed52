/*
 * Activity states covering function selection, editing, loading, resetting, error and finish.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    public enum TestEquipmentDataManagementActivityState
    {
        Initializing,
        SelectingFunction,
        Editing,
        Loading,
        Resetting,
        Error,
        Finished
    }
}
