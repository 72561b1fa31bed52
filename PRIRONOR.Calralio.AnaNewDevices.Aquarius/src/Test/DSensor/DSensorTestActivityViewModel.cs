/*
 * View model for the DSensor test activity, handing the activity and media manager unchanged to
 * the shared DSensor view-model base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor
{
    public class DSensorTestActivityViewModel : DSensorTestBaseActivityViewModel
    {
        public DSensorTestActivityViewModel(DSensorTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {

        }
    }
}
