/*
 * Code-behind for the WPF user control of multiple-checklist activities; it holds no logic and
 * only loads its XAML layout.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist
{
    /// <summary>
    /// Interaction logic for MultipleChecklistBaseActivityView.xaml
    /// </summary>
    public partial class MultipleChecklistBaseActivityView : UserControl
    {
        public MultipleChecklistBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
