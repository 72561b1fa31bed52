/*
 * Supplies the piston force adjustment as one device property list holding a single text property,
 * validated by PistonForceProperty and tied to the address from
 * AquariusConstants.GetDDrivePistonForceAdjustmentPropertyAddress.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce
{
    public class PistonForceAdjustmentProperties : IPistonForceAdjustmentProperties
    {
        /// <summary>
        /// The expression body builds new objects on every read, so a change made to a returned
        /// property is not seen by the next read.
        /// </summary>
        public List<IDevicePropertiesList> DeviceProperties =>
        new List<IDevicePropertiesList>
        {
            new DevicePropertiesList(new List<SingleStringBaseDeviceProperty>
            {
                new SingleStringDeviceProperty(new PistonForceProperty("Aquarius:PistonForceN"), "",
                AquariusConstants.GetDDrivePistonForceAdjustmentPropertyAddress, 1)
            }, 1)
        };
    }
}
