/*
 * Code-behind for the multiple-checklist activity view; the constructor only loads the XAML
 * content.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using System.Windows.Threading;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public partial class MultipleChecklistBaseActivityView : ActivityView
    {
        public MultipleChecklistBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
