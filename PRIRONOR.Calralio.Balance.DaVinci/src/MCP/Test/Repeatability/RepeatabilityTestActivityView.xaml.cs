/*
 * Code-behind for the repeatability test screen; its constructor only loads the layout defined in
 * XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    public partial class RepeatabilityTestActivityView : ActivityView
    {
        public RepeatabilityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
