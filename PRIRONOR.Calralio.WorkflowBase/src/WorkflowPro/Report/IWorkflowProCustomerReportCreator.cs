/*
 * Builds customer reports for a report type. It can initialize or reset the creator, map a type to
 * its bin report type, and create empty reports for bin or final files. It then assembles the
 * final report asynchronously from collected bin data and writes it to a path.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public interface IWorkflowProCustomerReportCreator
    {
        ICustomerReport Initialize(TypeOfReport reportType);
        TypeOfReport getTypeOfReport();
        TypeOfReport getTypeOfBINReport(TypeOfReport reportType);
        void Reset();
        /// <summary>
        /// Takes both the collected bin data and a final report object, and returns the assembled
        /// report as a task.
        /// </summary>
        Task<ICustomerReport> AssembleFinalReport(TypeOfReport reportType, ICustomerReport collectedBinData, ICustomerReport finalReport);
        void WriteFinalReport(TypeOfReport typeOfReport, string path, ICustomerReport finalReport);
        ICustomerReport GetNewCustomerReportForBinFile(TypeOfReport reportType);
        ICustomerReport GetNewCustomerReportForFinalFile(TypeOfReport reportType);
    }
}
