/*
 * View model for the 2A photometric noise test; it adds no behaviour and passes its typed activity
 * and the core straight to the executor base view model.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise2A
{
    public class PhotometricNoise2ATestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public PhotometricNoise2ATestActivityViewModel(PhotometricNoise2ATestActivity activity, ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
