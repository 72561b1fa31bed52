/*
 * Adds no members; a second distinct type for the same handler contract.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler
{
    public interface IAquariusSingleModuleCustomerReportFileHandler : PRIRONOR.Calralio.ICustomerReportFileHandler
    {
    }
}
