using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Record;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    /// <summary>
    /// Class DDriveCounters.
    /// Implements the <see cref="IDDriveCounters" />
    /// </summary>
    /// <seealso cref="IDDriveCounters" />
    public class DDriveCounters : IDDriveCounters
    {
        /// <summary>
        /// Gets the device properties.
        /// </summary>
        /// <value>The device properties.</value>
        public List<IDevicePropertiesList> DeviceProperties
        {
            get
            {
                // A new list is built on every get, as with the other modules' counters.
                return new List<IDevicePropertiesList>
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>
                        {
                            new SingleStringDeviceProperty(
                                counterProperty: new CounterIntProperty("Aquarius:PistonStroke"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants.GetDDrivePistonStrokeCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:PistonBlocked"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants.GetDDrivePistonBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:PistonMotor"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants.GetDDrivePistonMotorCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:ValveMove"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants.GetDDriveValveMoveCounterPropertyAddress),
                            new SingleStringDeviceProperty(counterProperty: new CounterIntProperty("Aquarius:ValveBlocked"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetDDriveValveBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(
                                counterProperty: new CounterIntProperty("Aquarius:PistonStrokeHighTemp"),
                                defaultValue: "",
                                dcsGetDeviceProperty: AquariusConstants
                                    .GetDDrivePistonStrokeHighTempCounterPropertyAddress)
                        })
                };
            }
        }
    }
}
