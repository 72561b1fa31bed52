/*
 * Photometric accuracy view model that passes its activity and core straight to the executor base
 * view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy
{
    using BaseClasses.Executor;

    public class PhotometricAccuracyTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Constructors and Destructors

        public PhotometricAccuracyTestActivityViewModel(PhotometricAccuracyTestActivity activity,
            ICore core) : base(activity, core) { }

        #endregion
    }
}
