/*
 * Runs the generator electrode functional test through SingleModuleFunctionalTestBaseExecutable,
 * which receives the workflow collection, the customer report file handler and the record service.
 * This class supplies the title shown for the test and the activity that the base class reaches
 * through WorkflowActivity. The constructor creates that activity with the executable itself, so
 * each executable has its own activity. The activity is assigned only after the base constructor
 * has finished, so WorkflowActivity returns null to anything that runs during base construction.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest
{
    
    
    public class GeneratorElectrodeFunctionalTestExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        private readonly IActivity _activity;


        public override string Name
        {
            get
            {
                return AquariusText.GeneratorElectrodeTitle;
            }
        }

        protected override IActivity WorkflowActivity
        {
            get
            {
                return _activity;
            }
        }

        public GeneratorElectrodeFunctionalTestExecutable(IGeneratorElectrodeFunctionalTestWorkflowCollection workflowCollection,
                                                          IAquariusCustomerReportFileHandler customerReportFileHandler,
                                                          IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService)
        {
            _activity = new GeneratorElectrodeFunctionalTestActivity(this);
        }        
    }
}
