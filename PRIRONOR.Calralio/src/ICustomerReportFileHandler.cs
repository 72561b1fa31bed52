/*
 * Handles customer report files per TypeOfReport: creates or deletes a file, adds data of any
 * type, and gets or sets the current type. It also returns the current report and tells whether it
 * was suspended.
 */
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio
{
    public interface ICustomerReportFileHandler
    {
        void AddDataToFile<Section>(Section objectToAdd);
        void DeleteFile(TypeOfReport typeOfReport);
        void CreateFile(TypeOfReport typeOfReport);
        System.Threading.Tasks.Task CreateDefReportXmlAsync();
        CustomerReport GetActCustomerReport();
        void SetActTypeOfCustomerReport(TypeOfReport reportType);
        TypeOfReport GetActTypeOfCustomerReport();
        bool WasSuspended();
    }
}
