/*
 * Code-behind for the burette module definition view, whose constructor only loads the layout
 * defined in XAML.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules
{
    /// <summary>
    /// Interaction logic for DefineModulesActivityView.xaml
    /// </summary>
    public partial class DefineModulesActivityView
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }
    }
}
