/*
 * Code-behind of an ActivityView whose content is declared in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.Internal
{
    public partial class InternalRepeatabilityTestActivityView : ActivityView
    {
        public InternalRepeatabilityTestActivityView()
        {
            // Loads the markup's controls.
            InitializeComponent();
        }
    }
}
