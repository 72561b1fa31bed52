/*
 * Code-behind for the pipette tolerance activity view; it only loads the XAML component.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public partial class PipetteToleranceActivityView : ActivityView
    {
        public PipetteToleranceActivityView()
        {
            InitializeComponent();
        }
    }
}
