/*
 * Code-behind of an ActivityView whose content comes from its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public partial class WindowExternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public WindowExternalRepeatabilityAbaTestActivityView()
        {
            // Builds the controls declared there.
            InitializeComponent();
        }
    }
}
