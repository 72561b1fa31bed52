/*
 * View model for the DPump test view that adds nothing to its base; it only binds the base to a
 * DPumpTestActivity and the media manager.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump
{
    /// <summary>
    /// Needed by view
    /// </summary>
    public class DPumpTestActivityViewModel : Aquarius.BaseClasses.Test.DPump.DPumpTestBaseActivityViewModel
    {
        #region Constructor

        public DPumpTestActivityViewModel(DPumpTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion Constructor
    }
}
