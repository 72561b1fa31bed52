/*
 * Code-behind for the Recommendations screen. It only loads the layout defined in XAML.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations
{
    public partial class RecommendationsActivityView : ActivityView
    {
        public RecommendationsActivityView()
        {
            InitializeComponent();
        }
    }
}
