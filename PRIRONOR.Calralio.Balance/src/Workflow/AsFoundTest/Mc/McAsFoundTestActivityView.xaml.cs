/*
 * Code-behind for the Mc as-found test activity view; its constructor only loads the content
 * defined in XAML through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    /// <summary>
    /// Interaction logic for McAsFoundTestActivityView.xaml
    /// </summary>
    public partial class McAsFoundTestActivityView : ActivityView
    {
        public McAsFoundTestActivityView()
        {
            InitializeComponent();
        }
    }
}
