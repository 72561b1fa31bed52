namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport
{
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    ///     Interaction logic for CreateReportBaseActivityView.xaml
    /// </summary>
    public partial class CreateReportBaseActivityView : ActivityView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateReportBaseActivityView" /> class.
        /// </summary>
        public CreateReportBaseActivityView()
        {
            // Loads the empty XAML shell; content comes from the ActivityView base or from derived
            // views.
            InitializeComponent();
        }
    }
}
