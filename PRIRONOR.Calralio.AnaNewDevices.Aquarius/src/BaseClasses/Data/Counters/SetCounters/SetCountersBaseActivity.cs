using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters
{
    /// <summary>
    /// Base activity class for setting Counters.
    /// </summary>
    public abstract class SetCountersBaseActivity : ModifyCountersBaseActivity
    {
        /// <summary>
        /// Gets the activity name (Not Localized yet!).
        /// </summary>
        /// <value>
        /// The name of the activity.
        /// </value>
        /// <remarks>
        /// Do not call this method until after activity is initialized, and during enter context phase so that bindings can propergate
        /// before method call.  Method does not get called until after context has already entered.  Setting value of the string in
        /// the method to an empty string is errant behavior since the the setting value in the class will not take place.
        /// </remarks>
        public override string ActivityNameTextId => "Aquarius:SetResetCountersTitle";

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCountersBaseActivity" /> class.
        /// </summary>
        /// <param name="propertyList">list of device property lists</param>
        /// <param name="core">Aquarius specific core class.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="armService">ARM service for localization</param>
        protected SetCountersBaseActivity(IDeviceProperties propertyList, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(propertyList, core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        public override async Task Execute()
        {
            // The activity completes by itself only when the base Execute leaves it ReadyToFinish;
            // any other state keeps the activity open.
            await base.Execute();
            if (State == ModifyMultipleData.ModifyMultipleDataState.ReadyToFinish)
            {
                RaiseCompleted();
            }
        }
    }
}
