/*
 * View model for the DDrive test view that adds nothing to its base; it only ties the base to a
 * DDriveTestActivity and the media manager.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    /// <summary>
    /// Needed by view
    /// </summary>
    public class DDriveTestActivityViewModel : Aquarius.BaseClasses.Test.DDrive.DDriveTestBaseActivityViewModel
    {
        #region Constructor

        public DDriveTestActivityViewModel(DDriveTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion Constructor
    }
}
