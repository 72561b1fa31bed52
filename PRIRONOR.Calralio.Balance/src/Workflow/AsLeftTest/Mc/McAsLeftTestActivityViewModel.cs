/*
 * View model for the Mc as-left test activity. It picks its instruction from the activity state,
 * prefers a dedicated service manual when the media manager has one, and offers a command that
 * opens a procedures document. Document availability is checked each time these properties are
 * read.
 */
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc
{
    public class McAsLeftTestActivityViewModel : AsLeftTestBaseActivityViewModel
    {
        public McAsLeftTestActivityViewModel(McAsLeftTestActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            OpenMcTestProceduresSopCommand = new DelegateCommand(OpenMcTestProceduresSop);
        }

        public override Instruction Instruction
        {
            get
            {
                switch (Activity.State)
                {
                    case AsLeftTestState.InitialTesting:
                        return new Instruction((Text.PerformOneMandatoryTests));
                    case AsLeftTestState.Retesting:
                        // While retesting, any Bad result in the last chapter switches the
                        // instruction to the AfterAdjustmentFail text instead of asking for a
                        // mandatory test.
                        if (Chapters.Last().Items.Any(i => i.Result == ExecutorResult.Bad))
                            return new Instruction(Text.AfterAdjustmentFail);
                        return new Instruction((Text.PerformOneMandatoryTests));
                    default:
                        return base.Instruction;
                }
            }
        }

        public DelegateCommand OpenMcTestProceduresSopCommand { get; }

        public override bool HasOpenServiceManual
        {
            get
            {
                // Reading this property has a side effect: when the dedicated manual is available,
                // ServiceManual is set to its key before true is returned. Otherwise the base
                // result is returned unchanged.
                if (MediaManager.IsDocumentAvailable("MassComparatorServiceManual"))
                {
                    ServiceManual = "MassComparatorServiceManual";
                    return true;
                }
                return base.HasOpenServiceManual;
            }
        }

        public bool HasOpenMcTestProceduresSop => MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber");

        private void OpenMcTestProceduresSop()
        {
            MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
        }
    }
}
