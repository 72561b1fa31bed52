namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Sensitivity.External
{
    /// <summary>
    /// Interaction logic for the ExternalSensitivityTestActivityView
    /// </summary>
    public partial class ExternalSensitivityTestActivityView
    {
        /// <summary>
        /// The code-behind only loads the XAML; the view model holds all logic.
        /// </summary>
        public ExternalSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
