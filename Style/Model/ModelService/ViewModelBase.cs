namespace PRIRONOR.Calralio.Style.Model.ModelService
{
    /// <summary>
    /// The contract under which activity view models are exported (MEF) to the view area that shows
    /// them.
    /// </summary>
    public abstract class ViewModelBase
    {
    }
}
