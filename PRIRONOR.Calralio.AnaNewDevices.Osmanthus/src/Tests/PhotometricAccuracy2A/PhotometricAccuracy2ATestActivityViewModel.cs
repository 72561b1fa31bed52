/*
 * Photometric accuracy 2A view model that forwards its activity and core to the executor base view
 * model, which holds all behaviour.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy2A
{
    using BaseClasses.Executor;

    public class PhotometricAccuracy2ATestActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Constructors and Destructors

        public PhotometricAccuracy2ATestActivityViewModel(PhotometricAccuracy2ATestActivity activity,
            ICore core) : base(activity, core) { }

        #endregion
    }
}
