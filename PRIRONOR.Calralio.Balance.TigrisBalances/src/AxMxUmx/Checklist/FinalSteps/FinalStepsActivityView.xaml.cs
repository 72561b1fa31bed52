/*
 * Code-behind for the final steps view, which builds its XAML-defined content by calling
 * InitializeComponent in the constructor.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps
{
    public partial class FinalStepsActivityView : ActivityView
    {
        public FinalStepsActivityView()
        {
            InitializeComponent();
        }
    }
}
