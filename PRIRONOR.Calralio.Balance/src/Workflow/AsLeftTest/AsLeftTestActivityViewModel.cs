using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest
{
    /// <summary>
    /// View model of the plain as-left dashboard; all behaviour comes from the base view model.
    /// </summary>
    public class AsLeftTestActivityViewModel : AsLeftTestBaseActivityViewModel
    {
        public AsLeftTestActivityViewModel(AsLeftTestActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
