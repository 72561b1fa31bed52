/*
 * Minimal view model contract holding only a read-only name.
 */
namespace PRIRONOR.Calralio
{
    public interface IViewModel
    {
        string Name { get; }
    }
}
