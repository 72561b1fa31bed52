/*
 * Shared by IExecutable and IWorkflow to give them a read-only name.
 */
namespace PRIRONOR.Calralio
{
    public interface INamed
    {
        string Name { get; }
    }
}
