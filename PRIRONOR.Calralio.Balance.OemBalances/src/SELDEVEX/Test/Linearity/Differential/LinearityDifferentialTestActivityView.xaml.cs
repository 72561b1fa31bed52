using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Linearity.Differential
{
    /// <summary>
    /// The Activity View for the External Linearity Test Activity
    /// </summary>
    public partial class LinearityDifferentialTestActivityView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LinearityDifferentialTestActivityView()
        {
            // Loads the XAML content of the view.
            InitializeComponent();
        }
    }
}
