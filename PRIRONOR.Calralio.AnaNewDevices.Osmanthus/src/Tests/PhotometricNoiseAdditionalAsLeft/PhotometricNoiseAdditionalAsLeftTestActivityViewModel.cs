/*
 * View model for the additional as-left photometric noise test; its only member is a constructor
 * that forwards the typed activity and core to ExecutorBaseActivityViewModel, so all behaviour
 * comes from that base class.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseAdditionalAsLeft
{
    public class PhotometricNoiseAdditionalAsLeftTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public PhotometricNoiseAdditionalAsLeftTestActivityViewModel(PhotometricNoiseAdditionalAsLeftTestActivity activity,
                                                                     ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
