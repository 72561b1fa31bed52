/*
 * Pairs the sensor edit activity with the shared multiple-data view model and adds only the two
 * sensor-specific instruction texts the base class uses.
 */
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor
{
    /// <summary>
    /// Typed constructor parameter lets the container supply the DSensorDataActivity instance.
    /// </summary>
    public class DSensorDataActivityViewModel :
        ModifyMultipleDataActivityViewModel
    {
        /// <summary>
        /// Resource names use the DSens prefix, not DSensor.
        /// </summary>
        protected override string NotInDsmInstruction => Properties.AquariusText.ConnectedDSensDoesNotExistInDsm;

        protected override string HasDifferentCustomerIdInstruction => Properties.AquariusText.ConnectedDSensHasDifferentCustomerId;

        /// <summary>
        /// The base constructor receives both arguments unchanged, so this class holds no state.
        /// </summary>
        public DSensorDataActivityViewModel(DSensorDataActivity activity, IEventNotifier eventNotifier) : 
            base(activity, eventNotifier)
        {
        }
    }
}
