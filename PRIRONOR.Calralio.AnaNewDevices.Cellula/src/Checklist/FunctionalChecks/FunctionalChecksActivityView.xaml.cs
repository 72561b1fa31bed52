/*
 * Code-behind of a WPF view based on ActivityView that adds no logic of its own.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks
{
    /// <summary>
    /// Interaction logic for FunctionalChecksActivityView.xaml
    /// </summary>
    public partial class FunctionalChecksActivityView : ActivityView
    {
        public FunctionalChecksActivityView()
        {
            // Builds the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
