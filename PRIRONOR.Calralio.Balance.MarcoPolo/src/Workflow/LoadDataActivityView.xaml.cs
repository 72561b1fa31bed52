/*
 * Code-behind for an activity view whose only logic is building its controls from the paired XAML
 * markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
    /// <summary>
    /// Interaction logic for LoadDataActivityView.xaml
    /// </summary>
    public partial class LoadDataActivityView : ActivityView
    {
        public LoadDataActivityView()
        {
            // Creates the elements declared in the XAML, so it must run before any of them is
            // used.
            InitializeComponent();
        }
    }
}
