/*
 * Burette test view model that passes its activity and media manager to the base unchanged and
 * adds nothing of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    public class BuretteTestActivityViewModel : BuretteTestBaseActivityViewModel
    {
        public BuretteTestActivityViewModel(BuretteTestActivity activity, IMediaManager mediaManager) : base(
            activity, mediaManager)
        {
        }
    }
}
