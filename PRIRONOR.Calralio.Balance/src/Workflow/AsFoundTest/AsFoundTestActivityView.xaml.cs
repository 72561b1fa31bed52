/*
 * Code-behind for the as-found test activity view; its constructor only loads the content defined
 * in XAML through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    /// <summary>
    /// Interaction logic for AsFoundTestActivityView.xaml
    /// </summary>
    public partial class AsFoundTestActivityView : ActivityView
    {
        public AsFoundTestActivityView()
        {
            InitializeComponent();
        }
    }
}
