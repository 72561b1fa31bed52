namespace PRIRONOR.Calralio
{
    /// <summary>
    /// A connector's own configuration, which the user may have to complete before connecting.
    /// </summary>
    public interface IConfiguration
    {
    }
}
