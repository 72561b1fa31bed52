/*
 * Code-behind for the reset-statistics view, which uses itself as its own DataContext.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics
{
    public partial class ResetPxStatisticsActivityView : ActivityView
    {
        public ResetPxStatisticsActivityView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
