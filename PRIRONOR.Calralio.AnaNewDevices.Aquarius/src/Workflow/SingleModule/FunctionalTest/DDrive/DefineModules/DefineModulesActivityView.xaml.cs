/*
 * Code-behind for the dDrive module definition view; its only work is loading the matching XAML
 * through InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DefineModules
{
    using System.Windows.Controls;

    public partial class DefineModulesActivityView : UserControl
    {

        #region Constructor 

        public DefineModulesActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
