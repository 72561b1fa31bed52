/*
 * Abstract view model for the conductivity temperature input test. It adds no members, and its
 * constructor accepts only a ConductivityTempInputBaseActivity, passing it and the core to the
 * executor base.
 */
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityTempInput
{
    public abstract class ConductivityTempInputBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public ConductivityTempInputBaseActivityViewModel(ConductivityTempInputBaseActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
