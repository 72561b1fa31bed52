using System.Threading.Tasks;

namespace PRIRONOR.Calralio.DSM
{
    /// <summary>
    /// Represents the access to the DSM service.
    /// </summary>
    public interface IDsmService
    {
        /// <summary>
        /// Opens a DSM session.
        /// </summary>
        Task<IDsmSession> GetDsmSessionAsync();

        /// <summary>
        /// Returns an array because one serial number can match more than one device.
        /// </summary>
        Task<IDsmDevice[]> GetDsmDevices(string serialNumber);

        /// <summary>
        /// Builds a device from a model name and serial number.
        /// </summary>
        IDsmDevice CreateDsmServiceFromModelNameAndSerialNr(string modelName, string serialNr);
    }
}
