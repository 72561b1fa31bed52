/*
 * Code-behind of the cleaning checklist screen; the weight chamber cleaning view reuses it
 * unchanged.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    public partial class CleaningActivityView : ActivityView
    {
        public CleaningActivityView()
        {
            // Builds the controls the XAML declares; without this call the screen stays empty.
            InitializeComponent();
        }
    }
}
