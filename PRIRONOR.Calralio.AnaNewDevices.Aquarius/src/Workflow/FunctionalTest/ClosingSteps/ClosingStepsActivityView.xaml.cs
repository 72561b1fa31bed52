/*
 * Code-behind for the closing-steps view. Its constructor only calls InitializeComponent to load
 * the layout defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.ClosingSteps
{
    /// <summary>
    /// Interaction logic for ClosingStepsActivityView.xaml
    /// </summary>
    public partial class ClosingStepsActivityView : UserControl
    {
        public ClosingStepsActivityView()
        {
            InitializeComponent();
        }
    }
}
