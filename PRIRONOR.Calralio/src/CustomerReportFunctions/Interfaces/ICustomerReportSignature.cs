/*
 * Exposes a report signature as one read-only string value.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.Interfaces
{
    public interface ICustomerReportSignature
    {
        string SignatureValue { get; }
    }
}
