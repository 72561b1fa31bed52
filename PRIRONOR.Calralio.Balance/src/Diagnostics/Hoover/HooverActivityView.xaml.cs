/*
 * Code-behind for the hoover activity view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// Interaction logic for HooverActivityView.xaml
    /// </summary>
    public partial class HooverActivityView : ActivityView
    {
        public HooverActivityView()
        {
            InitializeComponent();
        }
    }
}
