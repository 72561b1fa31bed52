/*
 * Values that detail the outcome of loading a model type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    public enum LoadModelTypeErrorDetails
    {
        None,

        DeviceNotInDsm,

        DeviceDoesNotMatchDsmEntry,
    }
}
