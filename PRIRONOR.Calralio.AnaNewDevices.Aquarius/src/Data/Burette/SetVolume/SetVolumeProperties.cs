/*
 * Describes the burette volume as one property group. The group holds a single enum property whose
 * initial value is BuretteVolume.None. Its device address comes from
 * AquariusConstants.GetBuretteVolumePropertyAddress. This mirrors the layout of the burette
 * serial-number properties, with an enum property in place of a string one.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
    /// <summary>
    /// Class representing the set volume properties
    /// </summary>
    public class SetVolumeProperties : ISetVolumeProperties
    {
        /// <summary>
        /// Gets the list of device properties
        /// </summary>
        public List<IDevicePropertiesList> DeviceProperties 
        { 
            // Each get creates fresh objects, so callers must keep the instance they modify
            // instead of reading the property again.
            get
            { 
                // Only one group with one property is returned, so there is exactly one value to
                // set.
                return new List<IDevicePropertiesList>() 
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>() 
                        {
                            new SingleEnumDeviceProperty(new BuretteVolumeDeviceProperty("Aquarius:BuretteVolume", BuretteVolume.None), string.Empty,
                                AquariusConstants.GetBuretteVolumePropertyAddress, 1)
                        },
                        1, null)
                };
            }
        }}
}
