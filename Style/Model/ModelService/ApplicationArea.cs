namespace PRIRONOR.Calralio.Style.Model.ModelService
{
    /// <summary>
    /// The areas of the application window an exported view can be placed in.
    /// </summary>
    public enum ApplicationArea
    {
        WorkflowViewArea
    }
}
