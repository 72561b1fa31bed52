/*
 * Pairs the main instrument edit activity with the shared view model, supplying device-level
 * instruction texts instead of the module-specific ones the other screens use.
 */
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
    /// <summary>
    /// Exists so the container can inject the MainDeviceDataActivity specifically instead of the
    /// shared base type.
    /// </summary>
    public class MainDeviceDataActivityViewModel :
        ModifyMultipleDataActivityViewModel
    {
        protected override string NotInDsmInstruction => Properties.AquariusText.DeviceDoesNotExistInDsm;

        /// <summary>
        /// The different-customer case maps to the general DeviceDoesNotMatchDsmEntry text, not a
        /// customer-id-specific one.
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction => Properties.AquariusText.DeviceDoesNotMatchDsmEntry;

        /// <summary>
        /// Forwards both arguments as given and adds no logic.
        /// </summary>
        public MainDeviceDataActivityViewModel(MainDeviceDataActivity activity, IEventNotifier eventNotifier) : 
            base(activity, eventNotifier)
        {
        }
    }
}
