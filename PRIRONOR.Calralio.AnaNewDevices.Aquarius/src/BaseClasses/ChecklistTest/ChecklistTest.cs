/*
 * Aquarius checklist test activity that adds nothing of its own and passes everything to
 * ChecklistTestBase. The shorter constructor passes null for the module manager and keeps module
 * number 1 and the collapsed state as defaults.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class ChecklistTest : ChecklistTestBase
    {
        #region Ctrs

        public ChecklistTest(ITestList testList, IChecklistItems manualChecklist, IModuleData moduleData) 
            : this(testList, manualChecklist, null, moduleData)
        {

        }

        public ChecklistTest(ITestList testList, IChecklistItems manualChecklist, IAquariusBaseModuleManager moduleManager,
                             IModuleData moduleData,int moduleNumber=1,bool isExpanded=false) 
            : base(testList, manualChecklist, moduleManager, moduleData,moduleNumber,isExpanded)
        {

        }
        #endregion
    }
}
