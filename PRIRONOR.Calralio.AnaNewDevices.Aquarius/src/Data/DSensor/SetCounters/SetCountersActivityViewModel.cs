/*
 * Adapts the shared set-counters view model to the D-sensor. It supplies the two instruction texts
 * that the base class shows when the connected D-sensor is missing from DSM or belongs to a
 * different customer.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor.SetCounters
{
    public class SetCountersActivityViewModel : SetCountersBaseActivityViewModel
    {
        /// <summary>
        /// The text shown when the base view model finds that the connected D-sensor has no DSM
        /// entry.
        /// </summary>
        protected override string NotInDsmInstruction => AquariusText.ConnectedDSensDoesNotExistInDsm;

        /// <summary>
        /// The text shown when the D-sensor's customer id differs from the one expected by the base
        /// view model.
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedDSensHasDifferentCustomerId;

        public SetCountersActivityViewModel(SetCountersActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
