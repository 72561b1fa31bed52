/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist
{
    /// <summary>
    /// Interaction logic for ModuleChecklistBaseActivityView.xaml
    /// </summary>
    public partial class ModuleChecklistBaseActivityView : UserControl
    {
        public ModuleChecklistBaseActivityView()
        {
            // InitializeComponent builds the controls declared in the matching XAML.
            InitializeComponent();
        }
    }
}
