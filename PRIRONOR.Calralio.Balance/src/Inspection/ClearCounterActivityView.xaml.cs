/*
 * Code-behind for the clear-counter view; only loads its markup.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using Style.Controls;

    public partial class ClearCounterActivityView : ActivityView
    {
        public ClearCounterActivityView()
        {
            InitializeComponent();
        }
    }
}
