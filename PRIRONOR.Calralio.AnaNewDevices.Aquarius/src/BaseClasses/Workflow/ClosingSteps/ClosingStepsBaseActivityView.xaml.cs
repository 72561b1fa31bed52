namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    ///     Interactionlogic for ClosingStepsBaseActivityView.xaml.
    /// </summary>
    public partial class ClosingStepsBaseActivityView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ClosingStepsBaseActivityView" /> class.
        /// </summary>
        public ClosingStepsBaseActivityView()
        {
            // Loads the empty XAML shell; content comes from the ActivityView base or from derived
            // views.
            InitializeComponent();
        }
    }
}
