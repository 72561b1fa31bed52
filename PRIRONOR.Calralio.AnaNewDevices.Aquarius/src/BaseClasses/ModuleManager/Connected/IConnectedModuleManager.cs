/*
 * Module manager that also exposes an IInstrumentInfo, and it also receives IBaseModuleManager
 * through IAquariusBaseModuleManager.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected
{
    public interface IConnectedModuleManager : IAquariusBaseModuleManager,
        IBaseModuleManager, IUniqueExtension
    {
        IInstrumentInfo InstrumentInfo { get; }
    }
}
