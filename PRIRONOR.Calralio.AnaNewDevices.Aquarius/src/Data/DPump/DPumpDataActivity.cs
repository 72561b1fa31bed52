/*
 * Defines an editing activity with one entry, a serial number field at the main device serial
 * number address. The base ModifyMultipleDataActivity does the work, using the four services that
 * the constructor passes through.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump
{
    public class DPumpDataActivity :ModifyMultipleDataActivity
    {
        /// <summary>
        /// Title text id; each activity in these files uses a different one.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:DPumpKfTitle";

        /// <summary>
        /// Same content as the burette and sensor activities. The list is created once, when the
        /// instance is built.
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify { get; } = new List<DevicePropertiesList>
        {
            new DevicePropertiesList(
                new List<SingleStringDeviceProperty>
                {
                    new SingleStringDeviceProperty(
                        new SerialNumberProperty("Aquarius:LoadSerialNumberTitle",
                            "", ""),
                        AquariusConstants.MainDeviceSerialNumberPropertyAddress),
                }
                )
        };

        public DPumpDataActivity(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) :
            base(core, deviceCommunication, recordService, armService)
        {
        }
    }
}
