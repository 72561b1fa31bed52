/*
 * Concrete checklist test item that adds only a flag for showing its name over two lines to the
 * base item's behaviour.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class ChecklistTestItem : ChecklistTestBaseItem
    {
        #region Ctrs

        /// <summary>
        /// Module data may be left out, and it then stays null.
        /// </summary>
        public ChecklistTestItem(string identifier, AquariusTest testType, string index,
                                     IChecklistItemOption[] options, bool isEditable, bool isMandatory,IModuleData moduleData=null)
            : base(identifier,testType,index,options,isEditable,isMandatory,moduleData)
        {
            
        }

        /// <summary>
        /// An item of a fixed test list: neither editable nor mandatory. needTwoLines asks the view
        /// to give the item's name two lines.
        /// </summary>
        public ChecklistTestItem(string testId, AquariusTest testInfo, string testIdString,
                                 IChecklistItemOption[] itemOptions, bool needTwoLines = false)
            : this(testId, testInfo, testIdString, itemOptions, false, false)
        {
            NeedTwoLines = needTwoLines;
        }

        /// <summary>
        /// Set only by the fixed-test-list constructor; the other two constructors leave it false.
        /// </summary>
        public bool NeedTwoLines { get; }

        /// <summary>
        /// Copies test type, index and editability from the given item and takes the rest from the
        /// arguments.
        /// </summary>
        public ChecklistTestItem(string identifier, IChecklistTestItem checklistTestItem,
            IChecklistItemOption[] options, bool isMandatory,IModuleData moduleData)
            : base(identifier,checklistTestItem,options,isMandatory,moduleData)
        {
        }

        #endregion

    }
}
