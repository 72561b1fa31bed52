using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Driver;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    /// <summary>
    /// Concrete test item without settings. In the first constructor, moduleData may be omitted and
    /// is then null.
    /// </summary>
    public class ChecklistTestItem : ChecklistTestBaseItem
    {
        #region Ctrs

        public ChecklistTestItem(string identifier, AquariusTest testType, string index,
                                     IChecklistItemOption[] options, bool isEditable, bool isMandatory,IModuleData moduleData=null)
            : base(identifier,testType,index,options,isEditable,isMandatory,moduleData)
        {
            
        }

        /// <summary>
        /// Test type, index and editability come from the given item.
        /// </summary>
        public ChecklistTestItem(string identifier, IChecklistTestItem checklistTestItem,
            IChecklistItemOption[] options, bool isMandatory,IModuleData moduleData)
            : base(identifier,checklistTestItem,options,isMandatory,moduleData)
        {
        }

        #endregion

    }
}
