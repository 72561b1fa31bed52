/*
 * Describes the counter properties that the D-sensor set-counters step can edit. There is a single
 * list holding a single entry: a double-valued counter under the record key
 * "Aquarius:DSensActiveTime", at the address that AquariusConstants computes for index 1. The list
 * is rebuilt on each read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor.SetCounters
{
    public class DSensCounters : IDSensCounters
    {
        /// <summary>
        /// Expression-bodied, so every access returns fresh list and property objects. Edits made
        /// through one returned instance are not seen through the next read.
        /// </summary>
        public List<IDevicePropertiesList> DeviceProperties => new List<IDevicePropertiesList>()
        {
            new DevicePropertiesList(
                new List<SingleStringBaseDeviceProperty>()
                {
                    new SingleStringDeviceProperty(
                        new CounterDoubleProperty("Aquarius:DSensActiveTime"), AquariusConstants.GetDSensorActiveTimePropertyAddress(1), null, 1)
                }, 1, null)
        };
    }
}
