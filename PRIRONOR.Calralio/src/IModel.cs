namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Marks a model (an activity or a tool) that the shell shows through a view model.
    /// </summary>
    public interface IModel
    {
    }
}
