/*
 * View model for the DPump workflow view that adds nothing to the DPump base view model; it only
 * binds the base to a DPumpWorkflowTestActivity and the media manager.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow
{
    /// <summary>
    /// Needed by view
    /// </summary>
    public class DPumpWorkflowTestActivityViewModel : Aquarius.BaseClasses.Test.DPump.DPumpTestBaseActivityViewModel
    {
        #region Constructor

        public DPumpWorkflowTestActivityViewModel(DPumpWorkflowTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion Constructor
    }
}
