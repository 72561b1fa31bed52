/*
 * Adds to the base module manager a lookup of test settings for one test type and one module
 * serial number.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
    public interface IAquariusBaseModuleManager : IBaseModuleManager, IUniqueExtension
    {
        IModuleTestSettings GetModuleTestSettings(AquariusTest testType, string serialNumber);
    }
}
