namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Marks an extension type of which the container keeps one instance per device context.
    /// </summary>
    public interface IUniqueExtension
    {
    }
}
