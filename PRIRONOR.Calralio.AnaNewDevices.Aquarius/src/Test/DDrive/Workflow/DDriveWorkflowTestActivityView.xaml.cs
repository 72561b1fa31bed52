/*
 * Code-behind for the DDrive workflow test WPF view; it does nothing beyond loading its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow
{
    /// <summary>
    /// Interaction logic for DDriveWorkflowTestActivityView.xaml
    /// </summary>
    public partial class DDriveWorkflowTestActivityView : UserControl
    {
        #region Constructor

        public DDriveWorkflowTestActivityView()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
