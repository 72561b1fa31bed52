/*
 * Terminal V2 view model that passes its activity and media manager to the base unchanged and adds
 * no behavior.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2
{
    public class TerminalV2TestActivityViewModel : TerminalV2TestBaseActivityViewModel
    {
        public TerminalV2TestActivityViewModel(TerminalV2TestActivity activity, IMediaManager mediaManager) : base(
            activity, mediaManager)
        {
        }
    }
}
