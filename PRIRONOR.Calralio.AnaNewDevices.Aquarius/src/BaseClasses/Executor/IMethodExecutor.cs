/*
 * Declares an empty interface extending IMethodExecutorBase, which MethodExecutor implements.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public interface IMethodExecutor : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor.IMethodExecutorBase
    {
    }
}
