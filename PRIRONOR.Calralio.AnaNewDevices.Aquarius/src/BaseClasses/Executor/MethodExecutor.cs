/*
 * Concrete method executor that passes the core, device communication, record service and arm
 * service to MethodExecutorBase and adds no behavior of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public class MethodExecutor : MethodExecutorBase, IMethodExecutor
    {
        public MethodExecutor(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }
    }
}
