/*
 * Code-behind for the absolute linearity test view; its constructor only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Linearity.Absolute
{
    public partial class LinearityAbsoluteTestActivityView : ActivityView
    {
        public LinearityAbsoluteTestActivityView()
        {
            InitializeComponent();
        }
    }
}
