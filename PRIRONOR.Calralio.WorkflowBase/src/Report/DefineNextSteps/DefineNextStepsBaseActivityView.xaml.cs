namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    using PRIRONOR.Calralio.Style.Controls;
    
    /// <summary>
    /// Interaction logic for DefineNextStepsBaseActivityView.xaml.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.Style.Controls.ActivityView" />
    public partial class DefineNextStepsBaseActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefineNextStepsBaseActivityView"/> class.
        /// </summary>
        public DefineNextStepsBaseActivityView()
        {
            // InitializeComponent loads the XAML; without it the view has no content.
            this.InitializeComponent();
        }
    }
}
