/*
 * Code-behind for the door test view, which builds its XAML-defined content by calling
 * InitializeComponent in the constructor.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.DoorTest
{
    public partial class DoorTestActivityView : ActivityView
    {
        public DoorTestActivityView()
        {
            InitializeComponent();
        }
    }
}
