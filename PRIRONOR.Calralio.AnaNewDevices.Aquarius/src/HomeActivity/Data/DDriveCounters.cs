/*
 * Supplies the dDrive module's counters as device properties. There are six integer counters, for
 * piston strokes, piston blocks, piston motor, valve moves, valve blocks and piston strokes at
 * high temperature. Each counter pairs a CounterIntProperty, keyed by an "Aquarius:" string, with
 * a dDrive-specific address method from AquariusConstants. That method is handed over as a method
 * reference and not invoked here. The structure matches the burette counters, with PistonMotor and
 * PistonStrokeHighTemp added.
 */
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
            // The six counters sit in one DevicePropertiesList, so the outer list has exactly one
            // entry. Entries keep the order written here, piston counters first, unlike the
            // burette list, which starts with the valve counters. Four keys (PistonStroke,
            // PistonBlocked, ValveMove, ValveBlocked) are identical to the burette keys. Only the
            // GetDDrive address methods distinguish these counters from the burette ones, so each
            // new counter needs its own matching AquariusConstants method.
            get
            {
                // A new list is built on every get, as with the other modules' counters.
                return new List<IDevicePropertiesList>
                {
                    new DevicePropertiesList(
                        new List<SingleStringBaseDeviceProperty>
                        {
                            new SingleStringDeviceProperty(
                                property: new CounterIntProperty("Aquarius:PistonStroke"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants.GetDDrivePistonStrokeCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:PistonBlocked"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants.GetDDrivePistonBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:PistonMotor"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants.GetDDrivePistonMotorCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:ValveMove"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants.GetDDriveValveMoveCounterPropertyAddress),
                            new SingleStringDeviceProperty(property: new CounterIntProperty("Aquarius:ValveBlocked"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetDDriveValveBlockedCounterPropertyAddress),
                            new SingleStringDeviceProperty(
                                property: new CounterIntProperty("Aquarius:PistonStrokeHighTemp"),
                                propertyAddress: "",
                                propertyAddressMethod: AquariusConstants
                                    .GetDDrivePistonStrokeHighTempCounterPropertyAddress)
                        })
                };
            }
        }
    }
}
