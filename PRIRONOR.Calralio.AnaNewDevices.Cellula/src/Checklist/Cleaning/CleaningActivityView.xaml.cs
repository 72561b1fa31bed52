/*
 * Code-behind of a WPF view deriving from ActivityView; its constructor only loads the layout
 * declared in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning
{
    /// <summary>
    /// Interaction logic for CleaningActivityView.xaml
    /// </summary>
    public partial class CleaningActivityView : ActivityView
    {
        public CleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
