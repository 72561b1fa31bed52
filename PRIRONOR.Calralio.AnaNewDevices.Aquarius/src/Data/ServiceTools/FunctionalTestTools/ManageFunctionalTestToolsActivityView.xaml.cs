/*
 * Code-behind for the functional test tools view; it only loads its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    public partial class ManageFunctionalTestToolsActivityView : ActivityView
    {
        public ManageFunctionalTestToolsActivityView()
        {
            InitializeComponent();
        }
    }
}
