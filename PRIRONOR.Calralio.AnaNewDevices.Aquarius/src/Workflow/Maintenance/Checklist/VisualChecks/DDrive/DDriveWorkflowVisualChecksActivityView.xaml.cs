namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DDrive
{
  /// <summary>
  /// Interaction logic for DDriveWorkflowVisualChecksActivityView.xaml
  /// </summary>
  public partial class DDriveWorkflowVisualChecksActivityView
  {
    /// <Summary>
    /// Initializes a new instance of the DDriveWorkflowVisualChecksActivityView class.
    /// </Summary>
    public DDriveWorkflowVisualChecksActivityView()
    {
      // This loads the XAML-defined layout; the view has no code of its own.
      this.InitializeComponent();
    }
  }
}
