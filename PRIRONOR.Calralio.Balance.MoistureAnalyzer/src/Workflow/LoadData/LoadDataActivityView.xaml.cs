/*
 * Code-behind for the load-data activity view; the constructor only builds the layout declared in
 * the XAML.
 */
using System.Windows;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData
{
    public partial class LoadDataActivityView : Calralio.Style.Controls.ActivityView
    {
        public LoadDataActivityView()
        {
            InitializeComponent();
        }
    }
}
