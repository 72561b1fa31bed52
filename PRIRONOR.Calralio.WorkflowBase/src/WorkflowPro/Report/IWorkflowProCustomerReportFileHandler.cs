/*
 * Adds three operations to the report file handler: append a bin section, reporting success as a
 * boolean; check permission to create the final result; and withdraw that permission.
 */
namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public interface IWorkflowProCustomerReportFileHandler :
        ICustomerReportFileHandler
    {
        bool AddDataToBinFile(BinSection objectToAdd);
        bool HasPermissionToCreateFinalResult();
        void SetNoPermissionToCreateFinalResult();
    }
}
