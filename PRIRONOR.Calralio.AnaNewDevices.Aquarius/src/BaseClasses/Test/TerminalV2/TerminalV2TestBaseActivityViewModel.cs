/*
 * View model for TerminalV2 checklist test activities. It passes the activity and media manager to
 * ChecklistTestBaseActivityViewModel and adds nothing of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using System.Windows;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2
{
    public class TerminalV2TestBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        public TerminalV2TestBaseActivityViewModel(TerminalV2TestBaseActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
