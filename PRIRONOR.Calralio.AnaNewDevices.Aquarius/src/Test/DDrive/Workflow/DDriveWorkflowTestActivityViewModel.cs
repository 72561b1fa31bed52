/*
 * View model for the DDrive workflow view that adds nothing to the shared DDrive base view model;
 * it only binds the base to a DDriveWorkflowTestActivity and the media manager.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow
{
    /// <summary>
    /// Needed by view
    /// </summary>
    public class DDriveWorkflowTestActivityViewModel : Aquarius.BaseClasses.Test.DDrive.DDriveTestBaseActivityViewModel
    {
        #region Constructor

        public DDriveWorkflowTestActivityViewModel(DDriveWorkflowTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion Constructor
    }
}
