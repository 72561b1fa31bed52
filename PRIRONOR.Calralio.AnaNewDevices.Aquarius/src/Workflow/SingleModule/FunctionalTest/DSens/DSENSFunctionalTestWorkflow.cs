/*
 * Defines the dSens single-module functional test workflow; it takes its display name from a
 * resource text and passes the injected dSens chapter factory to the base workflow.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens
{
    public class DSensFunctionalTestWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDSensFunctionalTestWorkflow
    {
        #region public properties
        public override string Name => AquariusText.DSensM143Title;
        #endregion

        #region constructor(s)
        public DSensFunctionalTestWorkflow(IDSensTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
        #endregion
    }
}
