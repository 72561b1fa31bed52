/*
 * Code-behind for the preparation view; the constructor only loads the content defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Preparation
{
    /// <summary>
    /// Interaction logic for PreparationActivityView.xaml
    /// </summary>
    public partial class PreparationActivityView : UserControl
    {
        public PreparationActivityView()
        {
            InitializeComponent();
        }
    }
}
