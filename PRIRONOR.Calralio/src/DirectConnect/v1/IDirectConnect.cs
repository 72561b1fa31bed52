using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.DirectConnect.v1
{
    /// <summary>
    /// Version 1 WCF contract of the direct-connect service.
    /// </summary>
    [ServiceContract]
    public interface IDirectConnectService
    {
        /// <summary>
        /// Returns the connected device.
        /// </summary>
        [OperationContract]
        Task<ConnectedDeviceObject> GetConnectedDeviceObject();

        /// <summary>
        /// Returns indication data.
        /// </summary>
        [OperationContract]
        Task<IndicationObject> GetIndicationObject();
    }

    /// <summary>
    /// Serialized with WCF, so renaming or renumbering members breaks existing clients.
    /// </summary>
    [DataContract]
    public enum LevelStatus  
    {
        /// <summary>
        /// Leveled.
        /// </summary>
        [EnumMember]
        Leveled = 0,
        /// <summary>
        /// Not leveled.
        /// </summary>
        [EnumMember]
        NotLeveled = 1,
        /// <summary>
        /// Level status is not available.
        /// </summary>
        [EnumMember]
        NotAvailable = 2,
        // Names the balance parts use; without EnumMember they are not part of the contract.
        Level = Leveled, NotLevel = NotLeveled,
    }
}
