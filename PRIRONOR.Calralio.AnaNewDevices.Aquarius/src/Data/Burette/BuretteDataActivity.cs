/*
 * Defines an editing activity with a single entry: a serial number field bound to the main device
 * serial number address, with its title given by a text id. Reading, writing and recording the
 * value are left to the ModifyMultipleDataActivity base class, which receives the four services
 * from the constructor unchanged.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette
{
    public class BuretteDataActivity : ModifyMultipleDataActivity
    {
        public override string ActivityNameTextId => "Aquarius:BuretteTitle";

        /// <summary>
        /// The initializer runs once per instance, so every read of this property returns the same
        /// list object holding one list with one entry.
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

        public BuretteDataActivity(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) :
            base(core, deviceCommunication, recordService, armService)
        {
        }
    }
}
