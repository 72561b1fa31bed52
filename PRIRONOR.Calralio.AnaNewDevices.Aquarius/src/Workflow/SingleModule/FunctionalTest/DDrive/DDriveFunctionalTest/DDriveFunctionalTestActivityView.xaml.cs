/*
 * Code-behind for the dDrive functional test view, holding no logic; the constructor only loads
 * the matching XAML through InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DDriveFunctionalTest
{
    using System.Windows.Controls;

    public partial class DDriveFunctionalTestActivityView : UserControl
    {
        #region Constructor 

        public DDriveFunctionalTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
