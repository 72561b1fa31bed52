/*
 * Enumerates the steps of the calibration tool management activity, including the Error and
 * Finished states.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public enum ManageCalibrationToolsActivityState
    {
        Initializing,

        SelectingFunction,

        LoadingSelectedItem,

        Editing,

        Loading,

        Error,

        Finished,
    }
}
