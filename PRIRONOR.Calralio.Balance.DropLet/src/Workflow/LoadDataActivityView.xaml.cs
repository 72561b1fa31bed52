/*
 * Code-behind for the load-data view. It only loads the XAML markup through InitializeComponent
 * and adds no logic of its own.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    /// <summary>
    /// Interaction logic for LoadDataActivityView.xaml
    /// </summary>
    public partial class LoadDataActivityView : ActivityView
    {
        public LoadDataActivityView()
        {
            InitializeComponent();
        }
    }
}
