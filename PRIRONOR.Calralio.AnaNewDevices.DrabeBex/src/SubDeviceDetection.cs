using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    /// <summary>
    /// Asks the instrument which option boards it carries.
    /// </summary>
    public class SubDeviceDetection
    {
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        public SubDeviceDetection(IDrabeBexCommunication drabeBexCommunication)
        {
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        /// The number of function option boards (0 to 2).
        /// </summary>
        public async Task<uint> GetOptionBoardCounter(CancellationTokenSource cancellationTokenSource)
        {
            return (uint)await new SynchronousExecutor(_drabeBexCommunication, DrabeBexMethods.GetFunctionBoardCounter, cancellationTokenSource).Execute();
        }
    }
}
