/*
 * Workflow for the dDrive functional test, named with the dDrive title, whose chapters come from
 * the injected dDrive chapter factory that it passes unchanged to its base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive
{
    using SingleModule.FunctionalTest.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

    public class DDriveFunctionalTestWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDDriveFunctionalTestWorkflow
    {
        #region Constructor

        public DDriveFunctionalTestWorkflow(IDDriveTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }

        #endregion

        #region Properties

        public override string Name => AquariusText.DDrivesTitle;

        #endregion
    }
}
