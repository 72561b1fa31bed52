/*
 * Activity for the generator electrode functional test. It adds nothing to
 * SingleModuleFunctionalTestBaseActivity and only passes on the executable it is constructed with.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest
{
    
    public class GeneratorElectrodeFunctionalTestActivity : SingleModuleFunctionalTestBaseActivity
    {
        public GeneratorElectrodeFunctionalTestActivity(GeneratorElectrodeFunctionalTestExecutable executable)
            : base(executable)
        {            
        }
        
    }
}
