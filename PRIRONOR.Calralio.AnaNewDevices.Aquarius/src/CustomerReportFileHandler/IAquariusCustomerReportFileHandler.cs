/*
 * Adds no members; gives the customer report file handler contract a separate type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler
{
    public interface IAquariusCustomerReportFileHandler : PRIRONOR.Calralio.ICustomerReportFileHandler
    {
    }
}
