/*
 * Code-behind for the multiple checklist view; the constructor only loads the XAML-defined layout
 * through InitializeComponent and adds no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    /// <summary>
    /// Interaction logic for MultipleChecklistBaseActivityView.xaml
    /// </summary>
    public partial class MultipleChecklistBaseActivityView : ActivityView
    {
        public MultipleChecklistBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
