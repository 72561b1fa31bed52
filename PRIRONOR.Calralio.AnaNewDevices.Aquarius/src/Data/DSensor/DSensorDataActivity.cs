/*
 * Defines an editing activity for one serial number property at the main device serial number
 * address, titled by its own text id. The constructor passes its services straight to
 * ModifyMultipleDataActivity, which works with the PropertiesToModify list.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor
{
    public class DSensorDataActivity : ModifyMultipleDataActivity
    {
        public override string ActivityNameTextId => "Aquarius:DSensM143Title";

        /// <summary>
        /// Holds exactly one property list with one entry. The initializer builds the list once per
        /// instance, so repeated reads return the same list.
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify { get; } = new List<DevicePropertiesList>()
        {
            new DevicePropertiesList(
                new List<SingleStringDeviceProperty>
                {
                    new SingleStringDeviceProperty(
                        new SerialNumberProperty("Aquarius:LoadSerialNumberTitle", "",
                            ""),
                        AquariusConstants.MainDeviceSerialNumberPropertyAddress),
                })
        };


        /// <summary>
        /// Needs no setup of its own; every dependency goes to the base constructor.
        /// </summary>
        public DSensorDataActivity(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) :
            base(core, deviceCommunication, recordService, armService)
        {
        }
    }
}
