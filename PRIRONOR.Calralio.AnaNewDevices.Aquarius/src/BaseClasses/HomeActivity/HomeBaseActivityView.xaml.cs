/*
 * Code-behind that only loads the XAML layout of the home page view.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity
{
    public partial class HomeBaseActivityView : ActivityView
    {
        public HomeBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
