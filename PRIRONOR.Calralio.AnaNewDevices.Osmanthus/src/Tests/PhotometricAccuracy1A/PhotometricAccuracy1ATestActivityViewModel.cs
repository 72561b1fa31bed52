/*
 * Photometric accuracy 1A view model that forwards its activity and core to the executor base view
 * model, which holds all behaviour.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy1A
{
    using BaseClasses.Executor;

    public class PhotometricAccuracy1ATestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Constructors and Destructors

        public PhotometricAccuracy1ATestActivityViewModel(PhotometricAccuracy1ATestActivity activity,
            ICore core) : base(activity, core) { }

        #endregion
    }
}
