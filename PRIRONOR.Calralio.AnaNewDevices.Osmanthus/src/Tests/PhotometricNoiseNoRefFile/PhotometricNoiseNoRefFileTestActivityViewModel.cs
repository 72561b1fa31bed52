/*
 * View model for the no-reference-file photometric noise test; the constructor forwards the typed
 * activity and core to the executor base view model, which holds all behaviour.
 */
#region Using Directives

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFile
{
    public class PhotometricNoiseNoRefFileTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Construction and Destruction

        public PhotometricNoiseNoRefFileTestActivityViewModel(PhotometricNoiseNoRefFileTestActivity activity, ICore core)
            : base(activity, core)
        {
        }

        #endregion
    }
}
