/*
 * Option list for the continue-or-suspend step; all its behaviour is inherited from
 * DefineNextStepsBaseList, and the class only ties that list to IContinueOrSuspendList.
 */
using Description = System.ComponentModel.DescriptionAttribute;

using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend
{
    public class ContinueOrSuspendList : DefineNextStepsBaseList, IContinueOrSuspendList
    {
        #region Constructor
        public ContinueOrSuspendList()
        {
        }
        #endregion
    }
}
