/*
 * Code-behind for the dSens functional test view. Its constructor only loads the XAML layout
 * through the generated InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DSensFunctionalTest
{
    public partial class DSensFunctionalTestActivityView : UserControl
    {
        public DSensFunctionalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
