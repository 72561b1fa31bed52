/*
 * Lets callers update the workflow instruction and the proceed button, raise an update for one
 * certificate item by chapter and index, and ask about final-result permission.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public interface IWorkflowBaseProHandle
    {
        void updateWorkflowInstruction(Instruction workflowInstruction);
        void updateProceedButton(string label, bool status);
        void raiseCertificateItemUpdate(ChapterBasePro chapter, int itemIndex);
        bool HasPermissionToCreateFinalResult();
    }
}
