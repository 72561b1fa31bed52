/*
 * Code-behind for the checklist test activity view; the constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    /// <summary>
    /// Interaction logic for ChecklistTestBaseActivityView.xaml
    /// </summary>
    public partial class ChecklistTestBaseActivityView : ActivityView
    {
        public ChecklistTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
