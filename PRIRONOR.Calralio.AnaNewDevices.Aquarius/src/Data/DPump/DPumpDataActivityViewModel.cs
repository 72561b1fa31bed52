/*
 * Pairs the pump edit activity with the shared multiple-data view model, adding only the two
 * pump-specific instruction texts the base class needs.
 */
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump
{
    /// <summary>
    /// Typed constructor parameter lets the container resolve DPumpDataActivity for this view
    /// model.
    /// </summary>
    public class DPumpDataActivityViewModel :
        ModifyMultipleDataActivityViewModel
    {
        protected override string NotInDsmInstruction => Properties.AquariusText.ConnectedDPumpDoesNotExistInDsm;

        /// <summary>
        /// Like the text above, this is looked up from AquariusText on every get.
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction => Properties.AquariusText.ConnectedDPumpHasDifferentCustomerId;

        /// <summary>
        /// Nothing is stored here; the activity and notifier are handed straight to the base
        /// constructor.
        /// </summary>
        public DPumpDataActivityViewModel(DPumpDataActivity activity, IEventNotifier eventNotifier) : 
            base(activity, eventNotifier)
        {
        }

    }
}
