namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DSens
{
  /// <summary>
  /// Interaction logic for DSensWorkflowVisualChecksActivityView.xaml
  /// </summary>
  public partial class DSensWorkflowVisualChecksActivityView
  {
    /// <Summary>
    /// Initializes a new instance of the DSensWorkflowVisualChecksActivityView class.
    /// </Summary>
    public DSensWorkflowVisualChecksActivityView()
    {
      // This loads the XAML-defined layout; the view has no other logic.
      this.InitializeComponent();
    }
  }
}
