/*
 * WPF code-behind deriving from ActivityView; all of its content comes from its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks
{
    /// <summary>
    /// Interaction logic for VisualChecksActivityView.xaml
    /// </summary>
    public partial class VisualChecksActivityView : ActivityView
    {
        public VisualChecksActivityView()
        {
            // Without this call the view would stay empty.
            InitializeComponent();
        }
    }
}
