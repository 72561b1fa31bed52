namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Marks an extension type from the shared extension assemblies, which several devices use.
    /// </summary>
    public interface ISharedExtension
    {
    }
}
