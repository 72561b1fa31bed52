namespace PRIRONOR.Calralio.DSM.Device {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PRIRONOR.Calralio.DSM.Device.IDeviceService")]
    public interface IDeviceService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/GetDeviceType", ReplyAction="http://tempuri.org/IDeviceService/GetDeviceTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeviceNotFoundFault), Action="http://tempuri.org/IDeviceService/GetDeviceTypeDeviceNotFoundFaultFault", Name="DeviceNotFoundFault", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Faults")]
        DeviceType GetDeviceType(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/GetDeviceType", ReplyAction="http://tempuri.org/IDeviceService/GetDeviceTypeResponse")]
        System.Threading.Tasks.Task<DeviceType> GetDeviceTypeAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/GetAutomaticWeighingDevice", ReplyAction="http://tempuri.org/IDeviceService/GetAutomaticWeighingDeviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeviceNotFoundFault), Action="http://tempuri.org/IDeviceService/GetAutomaticWeighingDeviceDeviceNotFoundFaultFault", Name="DeviceNotFoundFault", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Faults")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidDeviceTypeFault), Action="http://tempuri.org/IDeviceService/GetAutomaticWeighingDeviceInvalidDeviceTypeFaultFault" +
            "", Name="InvalidDeviceTypeFault", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Faults")]
        Device GetAutomaticWeighingDevice(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/GetAutomaticWeighingDevice", ReplyAction="http://tempuri.org/IDeviceService/GetAutomaticWeighingDeviceResponse")]
        System.Threading.Tasks.Task<Device> GetAutomaticWeighingDeviceAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/TryGetAutomaticWeighingDevice", ReplyAction="http://tempuri.org/IDeviceService/TryGetAutomaticWeighingDeviceResponse")]
        Device TryGetAutomaticWeighingDevice(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/TryGetAutomaticWeighingDevice", ReplyAction="http://tempuri.org/IDeviceService/TryGetAutomaticWeighingDeviceResponse")]
        System.Threading.Tasks.Task<Device> TryGetAutomaticWeighingDeviceAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/IsServiceWorking", ReplyAction="http://tempuri.org/IDeviceService/IsServiceWorkingResponse")]
        bool IsServiceWorking();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceService/IsServiceWorking", ReplyAction="http://tempuri.org/IDeviceService/IsServiceWorkingResponse")]
        System.Threading.Tasks.Task<bool> IsServiceWorkingAsync();
    }
}
