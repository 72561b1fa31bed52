/*
 * Code-behind for the wear and spare parts view, derived from ActivityView, whose constructor only
 * loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
    /// <summary>
    /// Interaction logic for WearAndSparePartsActivityView.xaml
    /// </summary>
    public partial class WearAndSparePartsActivityView : ActivityView
    {
        public WearAndSparePartsActivityView()
        {
            InitializeComponent();
        }
    }
}
