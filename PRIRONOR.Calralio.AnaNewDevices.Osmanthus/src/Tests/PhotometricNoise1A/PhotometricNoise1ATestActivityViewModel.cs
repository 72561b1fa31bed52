/*
 * Photometric noise 1A view model that passes its activity and core straight to the executor base
 * view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise1A
{
    using BaseClasses.Executor;

    public class PhotometricNoise1ATestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Constructors and Destructors

        public PhotometricNoise1ATestActivityViewModel(PhotometricNoise1ATestActivity activity, ICore core) : base(
            activity, core) { }

        #endregion
    }
}
