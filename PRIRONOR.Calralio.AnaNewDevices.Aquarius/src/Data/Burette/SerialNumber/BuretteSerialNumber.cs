/*
 * Describes the burette glass serial number as one property group. The burette serial-number
 * activity receives it to read and update the serial number. The group holds a single string
 * property. Its values are limited to 1–10 characters by BuretteSerialNumberProperty, and its
 * device address comes from AquariusConstants.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    /// <summary>
    /// Class representing the burette serial number properties
    /// </summary>
    public class BuretteSerialNumber : IBuretteSerialNumber
    {
        /// <summary>
        /// Gets the list of device properties
        /// </summary>
        public List<IDevicePropertiesList> DeviceProperties 
        { 
            // A new list and new property objects are built on each get, so edits made to a
            // returned instance are not seen by the next read.
            get
            { 
                // One DevicePropertiesList wraps exactly one SingleStringDeviceProperty, which
                // starts with an empty string value.
                return new List<IDevicePropertiesList>() 
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>() 
                        {
                            new SingleStringDeviceProperty(new BuretteSerialNumberProperty("Aquarius:SerialNumberGlass"), string.Empty,
                                AquariusConstants.GetBuretteSerialNumberPropertyAddress, 1) 
                        },
                        1, null)
                };
            }
        }
    }
}
