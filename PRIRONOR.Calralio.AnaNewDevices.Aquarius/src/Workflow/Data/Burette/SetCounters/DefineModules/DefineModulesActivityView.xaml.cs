/*
 * Code-behind for the Burette set-counters module-definition view, exported to MEF as a
 * UserControl for the workflow view area. The constructor only builds the content declared in the
 * XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Model.ModelService;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.Burette.SetCounters.DefineModules
{
    /// <summary>
    /// Interaktionslogik für DefineModulesActivityView.xaml
    /// </summary>
    [Export(typeof(UserControl))]
    [ApplicationArea(ApplicationArea.WorkflowViewArea)]
    public partial class DefineModulesActivityView
    {
        #region Constructors

        public DefineModulesActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
