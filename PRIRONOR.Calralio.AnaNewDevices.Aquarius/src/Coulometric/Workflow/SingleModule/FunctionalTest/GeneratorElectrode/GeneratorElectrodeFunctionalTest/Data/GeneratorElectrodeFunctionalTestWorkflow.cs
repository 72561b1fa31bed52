/*
 * Workflow for the generator electrode functional test in the single-module functional test flow.
 * It overrides only the display name, which it takes from the AquariusText.GeneratorElectrodeTitle
 * text resource. It hands the test chapter factory to SingleModuleFunctionalTestBaseWorkflow,
 * which builds and runs the chapters. GeneratorElectrodeFunctionalTestWorkflowCollection wraps
 * this workflow, so the same title appears wherever the workflow is listed.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest.Data
{
    public class GeneratorElectrodeFunctionalTestWorkflow : SingleModuleFunctionalTestBaseWorkflow, IGeneratorElectrodeFunctionalTestWorkflow
    {
        public override string Name => AquariusText.GeneratorElectrodeTitle;

        public GeneratorElectrodeFunctionalTestWorkflow(IGeneratorElectrodeTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {

        }
    }
}
