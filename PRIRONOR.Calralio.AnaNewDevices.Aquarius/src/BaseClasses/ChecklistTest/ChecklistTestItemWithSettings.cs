/*
 * Checklist test item that also carries module test settings, which supply the test's
 * configuration file names and stored settings. Both public methods forward straight to the
 * settings object, so they need it to be non-null, and neither constructor checks it.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class ChecklistTestItemWithSettings : ChecklistTestBaseItem,IChecklistTestItemWithSettings
    {
        #region Fields

        private readonly IModuleTestSettings _testSettings;

        #endregion

        #region Ctrs

        public ChecklistTestItemWithSettings(string identifier, AquariusTest testType, string index, IChecklistItemOption[] options, bool isEditable,
                                              IModuleTestSettings testSettings, bool isMandatory, IModuleData moduleData)
            : base(identifier,testType,index,options,isEditable,isMandatory, moduleData)
        {
            _testSettings = testSettings;
        }


        public ChecklistTestItemWithSettings(string identifier,IChecklistTestItem checklistTestItem,IChecklistItemOption[] options,
            IModuleTestSettings testSettings, bool isMandatory,IModuleData moduleData)
            : base(identifier,checklistTestItem,options,isMandatory,moduleData)
        {
            _testSettings = testSettings;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// The list comes from the settings object unchanged; this item keeps no copy, so each call
        /// asks the settings again.
        /// </summary>
        public List<string> GetConfigFileFullPathList()
        {
            return _testSettings.CreateConfigFilesAndGetFileNames();
        }

        /// <summary>
        /// Returns the settings as a GenericRecord, again taken straight from the settings object.
        /// </summary>
        public GenericRecord GetTestSettings()
        {
            return _testSettings.GetTestSettings();
        }

        #endregion
    }
}
