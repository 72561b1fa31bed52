/*
 * View model for the DSensor workflow activity, reusing the shared DSensor view-model base with
 * the activity and media manager passed through.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow
{
    public class DSensorWorkflowTestActivityViewModel : DSensorTestBaseActivityViewModel
    {
        public DSensorWorkflowTestActivityViewModel(DSensorWorkflowTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {

        }
    }
}
