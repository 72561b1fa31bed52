/*
 * Preparation step of the Aquarius maintenance workflow. It reuses the functional-test preparation
 * lists and overrides only the displayed name.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Preparation
{
    public class PreparationActivity : PreparationBaseActivity
    {
        /// <summary>
        /// Shows the Aquarius preparation title instead of the base name.
        /// </summary>
        public override string Name => AquariusText.PreparationTitle;

        public PreparationActivity(IFunctionalTestPreparationList preparationList, IFunctionalTestPreparationFileList preparationFileList, IRecordService recordService) : base(preparationList, preparationFileList, recordService)
        {
        }
    }
}
