/*
 * Supplies the burette module's counters as device properties: one list holding four integer
 * counters for valve moves, valve blocks, piston strokes and piston blocks. Each counter pairs a
 * CounterIntProperty, keyed by an "Aquarius:" string, with a burette-specific address method from
 * AquariusConstants. That method is passed as a method reference, not called here. The dDrive
 * counters follow the same pattern.
 */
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
            // All four counters go into a single DevicePropertiesList, so the returned outer list
            // always has exactly one entry. The keys ValveMove, ValveBlocked, PistonStroke and
            // PistonBlocked are the same strings the dDrive counters use. The keys alone therefore
            // do not identify the module; only the AquariusConstants address method attached to
            // each key differs. Entries keep the order written here: valve counters first, then
            // piston counters.
            get
            {
                // A new list and new property objects are built on every get, so callers never
                // share counter state between reads.
                return new List<IDevicePropertiesList>
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>
                        {
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:ValveMove"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetBuretteValveMoveCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:ValveBlocked"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetBuretteValveBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:PistonStroke"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetBurettePistonStrokeCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:PistonBlocked"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetBurettePistonBlockedCounterPropertyAddress)
                        })
                };
            }
        }
    }
}
