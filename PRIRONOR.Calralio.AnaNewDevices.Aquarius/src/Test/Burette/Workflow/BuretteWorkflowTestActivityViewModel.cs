/*
 * Workflow burette view model that passes its activity and media manager to the shared burette
 * base view model unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow
{
    public class BuretteWorkflowTestActivityViewModel : BuretteTestBaseActivityViewModel
    {
        public BuretteWorkflowTestActivityViewModel(BuretteWorkflowTestActivity activity, IMediaManager mediaManager) :
            base(activity, mediaManager)
        {
        }
    }
}
