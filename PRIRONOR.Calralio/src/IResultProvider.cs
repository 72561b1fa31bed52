/*
 * Exposes an ExecutorResult; IExecutable inherits it to report its result.
 */
namespace PRIRONOR.Calralio
{
    public interface IResultProvider
    {
        ExecutorResult Result { get; }
    }
}
