/*
 * Describes a fixed set of seven integer counters, each reading from a device address supplied by
 * AquariusConstants and labelled by a localisation text id.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump
{
    public class DPumpCounters : IDPumpCounters
    {
        /// <summary>
        /// This property is expression-bodied, so every access builds a new list with new property
        /// objects, and changes made to one returned list are not seen by the next caller. Six of
        /// the address getters receive the same argument 1, while GetDPumpNumber takes none. To add
        /// a counter, add a CounterIntProperty with its text id and address here.
        /// </summary>
        public List<DevicePropertiesList> DeviceProperties => new List<DevicePropertiesList>()
        {
            new DevicePropertiesList(
                new List<SingleStringDeviceProperty>()
                {
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpNumber"), AquariusConstants.GetDPumpNumber()),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpPump"), AquariusConstants.GetDPumpPumpCounter(1)),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpDrain"), AquariusConstants.GetDPumpDrainCounter(1)),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpPumpTime"), AquariusConstants.GetDPumpPumpTime(1)),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpDrainTime"), AquariusConstants.GetDPumpDrainTime(1)),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpPumpMaxTime"), AquariusConstants.GetDPumpPumpMaxTime(1)),
                    new SingleStringDeviceProperty(
                        new CounterIntProperty("Aquarius:DPumpDrainMaxTime"), AquariusConstants.GetDPumpDrainMaxTime(1)),
                }
                ),
        };
    }
}
