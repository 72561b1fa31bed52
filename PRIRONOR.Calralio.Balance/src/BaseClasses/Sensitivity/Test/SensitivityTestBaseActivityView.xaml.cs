/*
 * Builds this view's visual tree from its XAML through InitializeComponent. No other logic lives
 * here, so layout and bindings come from the markup and from the ActivityView base class.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    /// <summary>
    /// Interaction logic for SensitivityTestBaseActivityView.xaml
    /// </summary>
    public partial class SensitivityTestBaseActivityView : Style.Controls.ActivityView
    {
        public SensitivityTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
