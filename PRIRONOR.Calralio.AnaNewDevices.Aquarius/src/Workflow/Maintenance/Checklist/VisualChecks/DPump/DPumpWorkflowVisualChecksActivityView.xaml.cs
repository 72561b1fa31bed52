namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DPump
{
  /// <summary>
  /// Interaction logic for DPumpWorkflowVisualChecksActivityView.xaml
  /// </summary>
  public partial class DPumpWorkflowVisualChecksActivityView
  {
    /// <Summary>
    /// Initializes a new instance of the DPumpWorkflowVisualChecksActivityView class.
    /// </Summary>
    public DPumpWorkflowVisualChecksActivityView()
    {
      // This loads the XAML-defined layout; the view has no other logic.
      this.InitializeComponent();
    }
  }
}
