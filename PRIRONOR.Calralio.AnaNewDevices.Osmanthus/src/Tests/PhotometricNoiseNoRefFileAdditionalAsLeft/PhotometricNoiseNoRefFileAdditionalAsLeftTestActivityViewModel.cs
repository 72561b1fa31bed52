/*
 * View model for the additional as-left no-reference-file photometric noise test; the constructor
 * passes the typed activity and core to the executor base view model unchanged.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFileAdditionalAsLeft
{
    public class PhotometricNoiseNoRefFileAdditionalAsLeftTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public PhotometricNoiseNoRefFileAdditionalAsLeftTestActivityViewModel(PhotometricNoiseNoRefFileAdditionalAsLeftTestActivity activity,
                                                                              ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
