/*
 * View model for the Mc as-found test activity. It adds an instruction asking for one mandatory
 * test and a command that opens a procedures document through the media manager.
 */
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    public class McAsFoundTestActivityViewModel : TestBaseActivityViewModel
    {
        public McAsFoundTestActivityViewModel(WorkflowExecutableActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
            OpenMcTestProceduresSopCommand = new DelegateCommand(OpenMcTestProceduresSop);
        }

        public Instruction Instruction => new Instruction(Text.PerformOneMandatoryTests);

        public DelegateCommand OpenMcTestProceduresSopCommand { get; }

        /// <summary>
        /// This is the same document key the command opens, so the flag tells whether that command
        /// has a document to show; it is checked again on every read.
        /// </summary>
        public bool HasOpenMcTestProceduresSop => MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber");

        private void OpenMcTestProceduresSop()
        {
            MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
        }
    }
}
