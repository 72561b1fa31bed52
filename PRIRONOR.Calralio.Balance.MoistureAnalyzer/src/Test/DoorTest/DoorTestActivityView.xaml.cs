/*
 * Door test view code-behind; its constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.DoorTest
{
    public partial class DoorTestActivityView : ActivityView
    {
        public DoorTestActivityView()
        {
            InitializeComponent();
        }
    }
}
