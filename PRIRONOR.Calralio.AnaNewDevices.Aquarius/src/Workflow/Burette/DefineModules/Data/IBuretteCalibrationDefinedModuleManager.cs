/*
 * Extends the defined module manager contract for burette calibration with two asynchronous reads
 * that take a cancellation token. GetBuretteVolume reports the volume as a CalibrationToolType, so
 * it shares that enum with the calibration tool lists.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public interface IBuretteCalibrationDefinedModuleManager : IDefinedBaseModuleManager, IAquariusBaseModuleManager, PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager.IBaseModuleManager, IUniqueExtension
    {
        Task<CalibrationToolType> GetBuretteVolume(CancellationToken cancellationToken);

        Task<string> GetDDriveSerialNumber(CancellationToken cancellationToken);
    }
}
