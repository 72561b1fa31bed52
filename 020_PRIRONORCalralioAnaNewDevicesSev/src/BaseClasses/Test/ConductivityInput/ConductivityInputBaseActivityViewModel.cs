using PRIRONOR.Calralio.WorkflowBase.Activities;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.WorkflowBase.Variables;
using PRIRONOR.Calralio.WorkflowBase.WorkflowDefinition.Parameters;
using PRIRONOR.Calralio.ServiceInterface.DataContracts;
using PRIRONOR.Calralio.WorkflowBase.ActivityExecuting;
using PRIRONOR.Calralio.WorkflowBase.ActivityGeneratorChain;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.AdjustingItems.Parameters;
using PRIRONOR.Calralio.WorkflowBase.AdjustingItems;
using PRIRONOR.Calralio.WorkflowBase.Adapters.Singelton;
using PRIRONOR.Calralio.WorkflowBase.Adapters;
using PRIRONOR.Calralio.WorkflowBase.ActivityExecuting.Service;
using PRIRONOR.Calralio.WorkflowBase.DecisionExecuting.Decision;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityInput
{
    /// <summary>
    /// Adds nothing to the executor view model. It only ties the constructor to the resistance
    /// input activity type.
    /// </summary>
    public abstract class ConductivityInputBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public ConductivityInputBaseActivityViewModel(ConductivityInputBaseActivity activity, ICore core)
            : base(activity, core)
        {
        }
    }
}
