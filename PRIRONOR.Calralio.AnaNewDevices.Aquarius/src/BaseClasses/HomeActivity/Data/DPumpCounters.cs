/*
 * Supplies the template list of DPump counters that a status screen reads from the device. The
 * DeviceProperties getter holds one DevicePropertiesList of six integer counters: pump and drain
 * counts, pump and drain times, and pump and drain maximum times. Each counter is tied to its read
 * address from AquariusConstants. The template carries index 1 and no module; InitializeCounters
 * in StatusAndStatisticsBase wraps its properties again for each connected module, giving each
 * copy a running index and that module.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    public class DPumpCounters : IDPumpCounters
    {
        public List<IDevicePropertiesList> DeviceProperties
        {
            get
            {
                // A new list with new property objects is built on every get, so changing values
                // on one returned list does not affect the next call's result.
                return new List<IDevicePropertiesList>()
                {
                    new DevicePropertiesList(new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpPump"),
                            "",
                            AquariusConstants.GetDPumpPumpCounter,
                            1),
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpDrain"),
                            "",
                            AquariusConstants.GetDPumpDrainCounter,
                            1),
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpPumpTimeInSeconds"),
                            "",
                            AquariusConstants.GetDPumpPumpTime,
                            1),
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpDrainTimeInSeconds"),
                            "",
                            AquariusConstants.GetDPumpDrainTime,
                            1),
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpPumpMaxTimeInSeconds"),
                            "", 
                            AquariusConstants.GetDPumpPumpMaxTime,
                            1),
                        new SingleStringDeviceProperty(
                            new CounterIntProperty("Aquarius:DPumpDrainMaxTimeInSecons"),
                            "",
                            AquariusConstants.GetDPumpDrainMaxTime,
                            1)
                    }, 1, null)
                };
            }
        }
    }
}
