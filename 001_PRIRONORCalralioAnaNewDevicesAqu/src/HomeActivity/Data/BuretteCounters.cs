using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Record;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    /// <summary>
    /// Class BuretteCounters.
    /// Implements the <see cref="IBuretteCounters" />
    /// </summary>
    /// <seealso cref="IBuretteCounters" />
    public class BuretteCounters : IBuretteCounters
    {
        /// <summary>
        /// Gets the device properties.
        /// </summary>
        /// <value>The device properties.</value>
        public List<IDevicePropertiesList> DeviceProperties
        {
            get
            {
                // A new list and new property objects are built on every get, so callers never
                // share counter state between reads.
                return new List<IDevicePropertiesList>
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>
                        {
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:ValveMove"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetBuretteValveMoveCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:ValveBlocked"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetBuretteValveBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:PistonStroke"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetBurettePistonStrokeCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:PistonBlocked"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetBurettePistonBlockedCounterPropertyAddress)
                        })
                };
            }
        }
    }
}
