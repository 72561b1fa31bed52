/*
 * Code-behind for the dPump functional test view with no logic; the constructor only loads its
 * XAML through InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest
{
    using System.Windows.Controls;

    public partial class DPumpFunctionalTestActivityView : UserControl
    {
        #region Constructor 

        public DPumpFunctionalTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
