/*
 * Code-behind that builds the preparation view's XAML-defined controls on construction.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public partial class PreparationActivityView
    {
        public PreparationActivityView()
        {
            InitializeComponent();
        }
    }
}
