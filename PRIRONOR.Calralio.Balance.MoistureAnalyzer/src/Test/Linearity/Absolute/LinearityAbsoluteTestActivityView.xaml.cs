/*
 * Absolute linearity test view code-behind; the constructor only calls InitializeComponent to
 * build the XAML-declared content.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Linearity.Absolute
{
    public partial class LinearityAbsoluteTestActivityView : ActivityView
    {
        public LinearityAbsoluteTestActivityView()
        {
            InitializeComponent();
        }
    }
}
