/*
 * Code-behind for the internal-weight ABA repeatability view. Its constructor only loads the
 * view's markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.Internal
{
    /// <summary>
    /// Interaction logic for InternalRepeatabilityAbaTestActivityView.xaml
    /// </summary>
    public partial class InternalRepeatabilityAbaTestActivityView : UserControl
    {
        public InternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
