/*
 * View model for the terminal test activity, passing the activity and media manager to
 * TerminalTestBaseActivityViewModel unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal
{
    public class TerminalTestActivityViewModel : TerminalTestBaseActivityViewModel
    {
        public TerminalTestActivityViewModel(TerminalTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
