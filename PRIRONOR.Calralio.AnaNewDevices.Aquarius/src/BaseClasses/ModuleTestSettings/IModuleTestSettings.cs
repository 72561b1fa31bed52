/*
 * Module test settings that create configuration files and return their names, and that return a
 * settings record.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public interface IModuleTestSettings
    {
        List<string> CreateConfigFilesAndGetFileNames();
        GenericRecord GetTestSettings();
    }
}
