/*
 * Code-behind for the burette functional test view, whose constructor only loads the layout
 * defined in XAML.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.BuretteFunctionalTest
{
    /// <summary>
    /// Interaction logic for BuretteFunctionalTestActivityView.xaml
    /// </summary>
    public partial class BuretteFunctionalTestActivityView
    {
        public BuretteFunctionalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
