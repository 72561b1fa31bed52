/*
 * Code-behind for the DDrive set-counters activity view, exported to MEF as a UserControl tagged
 * for the workflow view area. The constructor only builds the content declared in the XAML through
 * InitializeComponent.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Model.ModelService;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DDriveSetCounters
{
    /// <summary>
    /// Interaktionslogik für DDriveSetCountersActivityView.xaml
    /// </summary>
    [Export(typeof(UserControl))]
    [ApplicationArea(ApplicationArea.WorkflowViewArea)]
    public partial class DDriveSetCountersActivityView
    {
        #region Constructors

        public DDriveSetCountersActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
