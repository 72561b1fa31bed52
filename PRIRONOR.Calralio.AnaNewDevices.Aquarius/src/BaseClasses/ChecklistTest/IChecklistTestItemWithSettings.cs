/*
 * Adds to a checklist test item the inputs a run needs: a list of configuration file paths and a
 * settings record.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public interface IChecklistTestItemWithSettings : IChecklistTestItem
    {
        List<string> GetConfigFileFullPathList();
        GenericRecord GetTestSettings();
    }
}
