/*
 * Code-behind for the DPump workflow test WPF view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow
{
    /// <summary>
    /// Interaction logic for DPumpWorkflowTestActivityView.xaml
    /// </summary>
    public partial class DPumpWorkflowTestActivityView : UserControl
    {
        #region Constructor

        public DPumpWorkflowTestActivityView()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
