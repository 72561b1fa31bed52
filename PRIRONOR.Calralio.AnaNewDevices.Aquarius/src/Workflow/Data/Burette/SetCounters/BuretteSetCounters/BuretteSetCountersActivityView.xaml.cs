/*
 * Code-behind for the Burette set-counters activity view, exported to MEF as a UserControl tagged
 * for the workflow view area. The constructor only builds the content declared in the XAML through
 * InitializeComponent.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Model.ModelService;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.Burette.SetCounters.BuretteSetCounters
{
    /// <summary>
    /// Interaktionslogik für BuretteSetCountersActivityView.xaml
    /// </summary>
    [Export(typeof(UserControl))]
    [ApplicationArea(ApplicationArea.WorkflowViewArea)]
    public partial class BuretteSetCountersActivityView
    {
        #region Constructors

        public BuretteSetCountersActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
