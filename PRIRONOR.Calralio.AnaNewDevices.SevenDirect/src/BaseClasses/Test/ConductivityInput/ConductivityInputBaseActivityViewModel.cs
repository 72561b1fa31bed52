/*
 * Abstract view model for the conductivity input test that adds nothing to the executor base. Its
 * constructor accepts only a ConductivityInputBaseActivity and passes it, with the core, straight
 * to the base.
 */
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityInput
{
    public abstract class ConductivityInputBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public ConductivityInputBaseActivityViewModel(ConductivityInputBaseActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
