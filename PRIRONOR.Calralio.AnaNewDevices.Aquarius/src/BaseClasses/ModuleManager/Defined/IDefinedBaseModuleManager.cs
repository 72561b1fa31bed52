/*
 * Module manager for defined modules that records a new software version for a module, found by
 * type and serial number, and saves the defined modules.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined
{
    public interface IDefinedBaseModuleManager : IAquariusBaseModuleManager,
        IBaseModuleManager, IUniqueExtension
    {
        void UpdateSoftwareVersion(ModuleType moduleType, string serialNumber, string newSoftwareVersion);
        void SaveDefinedModules();
    }
}
