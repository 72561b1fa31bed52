using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    /// <summary>
    /// Modify Counters base activity.
    /// </summary>
    public abstract class ModifyCountersBaseActivity : ModifyMultipleDataActivity
    {
        /// <summary>
        /// The properties to modify list
        /// </summary>
        private List<IDevicePropertiesList> _propertiesToModify;

        /// <summary>
        /// Property to modify or show in modify activities
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify => _propertiesToModify;

        /// <summary>
        /// Indicates whether this activity has unsaved data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUnsavedData => PropertiesToModify.Any(x => x.HasUnsavedData);

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyCountersBaseActivity" />.
        /// </summary>
        /// <param name="propertyList">list of device property lists</param>
        /// <param name="core">Aquarius specific core class.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="armService">ARM service for localization</param>
        protected ModifyCountersBaseActivity(IDeviceProperties propertyList, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
            // The list is used as given, with no null check; HasUnsavedData relies on it being
            // non-null.
            _propertiesToModify = propertyList.DeviceProperties;
        }
    }
}
