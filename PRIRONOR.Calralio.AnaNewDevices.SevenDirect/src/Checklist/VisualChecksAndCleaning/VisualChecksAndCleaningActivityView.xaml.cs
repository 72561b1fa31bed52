namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning
{
    /// <summary>
    /// Interaction logic for VisualChecksAndCleaningActivityView.xaml.
    /// </summary>
    public partial class VisualChecksAndCleaningActivityView
    {
        /// <summary>
        /// Initialize a new instance of <see cref="VisualChecksAndCleaningActivityView"/> class.
        /// </summary>
        public VisualChecksAndCleaningActivityView()
        {
            // InitializeComponent is generated from the XAML and builds the element tree, so it
            // must run before anything in this view touches a named element or its bindings.
            InitializeComponent();
        }
    }
}
