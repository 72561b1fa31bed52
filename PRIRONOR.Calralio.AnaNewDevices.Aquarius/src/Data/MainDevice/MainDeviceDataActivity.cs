/*
 * Defines the editing activity for the main device. It exposes two string properties in one list:
 * the serial number and the instrument type name, each bound to its own address from
 * AquariusConstants. The base ModifyMultipleDataActivity works with them through
 * PropertiesToModify and the services passed by the constructor.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
    public class MainDeviceDataActivity : ModifyMultipleDataActivity
    {
        public override string ActivityNameTextId => "Aquarius:EvaVxTitle";

        /// <summary>
        /// The inner list holds the serial number first, then the model type name. It is built once
        /// per instance.
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify { get; } = new List<DevicePropertiesList>
        {
            new DevicePropertiesList(
                new List<SingleStringDeviceProperty>
                {
                    new SingleStringDeviceProperty(
                        new SerialNumberProperty("Aquarius:LoadSerialNumberTitle", "", ""),
                        AquariusConstants.MainDeviceSerialNumberPropertyAddress),
                    new SingleStringDeviceProperty(
                        new DeviceStringProperty("Aquarius:LoadModelTypeNameTitle"),
                        AquariusConstants.MainDeviceInstrumentTypePropertyAddress),
                })
        };

        public MainDeviceDataActivity(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) :
            base(core, deviceCommunication, recordService, armService)
        {
        }
    }
}
