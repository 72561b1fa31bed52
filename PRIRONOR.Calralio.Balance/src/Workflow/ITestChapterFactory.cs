/*
 * Declares the factory contract for balance test chapters, adding adjustment workflow items on top
 * of two base factories. Each method takes a Chapter and a mandatory flag and returns an
 * IWorkflowItem.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    /// <summary>
    /// Implementers must also provide every member of both base factory interfaces.
    /// </summary>
    public interface ITestChapterFactory : ITestChapterBaseFactory, IWorkflowTestChapterBaseFactory
    {
        IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        /// <summary>
        /// The four sensitivity adjustments cover each pairing of internal or external with service
        /// or user.
        /// </summary>
        IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        IWorkflowItem GetExternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);

        IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory);
    }
}
