using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.External
{
    /// <summary>
    /// The External Repeatability Test Activity View
    /// </summary>
    public partial class ExternalRepeatabilityTestActivityView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalRepeatabilityTestActivityView()
        {
            // Loads the XAML content of the view.
            InitializeComponent();
        }
    }
}
