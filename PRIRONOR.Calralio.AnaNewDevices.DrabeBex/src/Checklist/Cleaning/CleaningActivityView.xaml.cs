/*
 * Code-behind for the cleaning activity view; its constructor only loads the layout defined in
 * XAML through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Cleaning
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
