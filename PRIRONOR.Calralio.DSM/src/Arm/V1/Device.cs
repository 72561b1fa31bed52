/*
 * Describes one device as the ARM service returns it: id, serial number, model, manufacturer,
 * customer, location and weighing configuration. The data members have no Order, so
 * DataContractSerializer expects them in alphabetical order, and elements that arrive out of that
 * order are not read. Strings stay null when absent.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Device", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class Device {
        
        /// <summary>
        /// A long, the same type that GetDeviceById accepts.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Id { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelType { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Manufacturer { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SystemName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Building { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Floor { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Room { get; set; }
        
        /// <summary>
        /// Null when the service sends no configuration; otherwise it carries the inherited ranges
        /// plus Class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceConfigurationWeighing DeviceConfigurationWeighingData { get; set; }
    }
}
