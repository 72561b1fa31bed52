namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.Internal
{
    /// <summary>
    /// Interaction logic for the InternalRepeatabilityTestActivity
    /// </summary>
    public partial class InternalRepeatabilityTestActivityView
    {
        /// <summary>
        /// The code-behind only loads the XAML.
        /// </summary>
        public InternalRepeatabilityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
