using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Standard
{
    /// <summary>
    /// Interaction logic for StandardAdjustmentActivityView.xaml
    /// </summary>
    public partial class StandardAdjustmentActivityView : ActivityView
    {

        /// <summary>
        /// Hosts the reference weight inputs declared in the XAML.
        /// </summary>
        public StandardAdjustmentActivityView() : base()
        {
            InitializeComponent();
        }

    }
}
