/*
 * Code-behind for the dPump module definition view; the constructor only loads the matching XAML
 * through InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules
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
