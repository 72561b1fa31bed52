/*
 * Code-behind of an ActivityView whose content is declared in its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public partial class ExternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public ExternalRepeatabilityAbaTestActivityView()
        {
            // Loads that markup into the view.
            InitializeComponent();
        }
    }
}
