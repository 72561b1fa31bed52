/*
 * Contract for looking up modules by ModuleType and module number: serial-number lookups and
 * Initialize are asynchronous and take a cancellation token, while the software version query is
 * synchronous and also keyed by serial number.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager
{
    public interface IBaseModuleManager: IUniqueExtension
    {
        Task<ICollection<IModuleData>> GetModuleNamesAndSerialNumbersAsync(ModuleType moduleType, CancellationToken cancellationToken);


        Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken);

        Task Initialize(CancellationToken cancellationToken);

        string GetSoftwareVersion(ModuleType moduleType, int moduleNumber, string moduleSerialNumber);
    }
}
