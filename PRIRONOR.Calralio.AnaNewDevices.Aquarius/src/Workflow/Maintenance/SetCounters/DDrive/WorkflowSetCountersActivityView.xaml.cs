namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.DDrive
{
    using System.Windows.Controls;

    /// <summary>
    /// The workflow set counter activity view
    /// </summary>
    public partial class WorkflowSetCountersActivityView : UserControl
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowSetCountersActivityView"/> class.
        /// </summary>
        public WorkflowSetCountersActivityView()
        {
            // Loads the XAML markup for this control; the view has no other setup.
            InitializeComponent();
        }

        #endregion
    }
}
