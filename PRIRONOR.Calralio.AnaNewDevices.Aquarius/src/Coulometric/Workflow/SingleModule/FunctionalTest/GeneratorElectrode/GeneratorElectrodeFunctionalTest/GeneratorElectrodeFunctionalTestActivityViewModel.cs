using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest
{
    

    /// <summary>
    /// View model for single module functional test activity in the Main Window.
    /// </summary>
    public class GeneratorElectrodeFunctionalTestActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneratorElectrodeFunctionalTestActivityViewModel"/> class.
        /// </summary>        
        /// <param name="activity"></param>
        public GeneratorElectrodeFunctionalTestActivityViewModel(GeneratorElectrodeFunctionalTestActivity activity) : base(activity)
        {
        }
    }
}
