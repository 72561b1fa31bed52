/*
 * View model for the single-module terminal activity, reusing the terminal view-model base with
 * the activity and media manager passed through.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal.Workflow.SingleModule
{
    public class TerminalTestActivityViewModel : TerminalTestBaseActivityViewModel
    {
        public TerminalTestActivityViewModel(TerminalTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }

    
}
