using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Core.Record
{
    /// <summary>
    /// Receives each record the record service finishes, e.g. to store it.
    /// </summary>
    public interface IRecordProcessor
    {
        Task ProcessAsync(PRIRONOR.Calralio.Record.Record record, string deviceSerialNumber);
    }
}
