/*
 * Ties the burette edit activity to the shared multiple-data view model and gives the base class
 * the two burette-specific texts it needs for DSM lookup results.
 */
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette
{
    /// <summary>
    /// Typed constructor parameter lets the container inject BuretteDataActivity for this view
    /// model.
    /// </summary>
    public class BuretteDataActivityViewModel :
        ModifyMultipleDataActivityViewModel
    {
        /// <summary>
        /// Expression-bodied, so the resource text is read again on each access rather than cached.
        /// </summary>
        protected override string NotInDsmInstruction => Properties.AquariusText.ConnectedBuretteDoesNotExistInDsm;

        protected override string HasDifferentCustomerIdInstruction => Properties.AquariusText.ConnectedBuretteHasDifferentCustomerId;

        /// <summary>
        /// Both arguments go unchanged to the base; this class keeps no state of its own.
        /// </summary>
        public BuretteDataActivityViewModel(BuretteDataActivity activity, IEventNotifier eventNotifier) : 
            base(activity, eventNotifier)
        {
        }
    }
}
