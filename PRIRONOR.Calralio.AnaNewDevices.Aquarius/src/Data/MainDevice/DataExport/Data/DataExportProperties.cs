/*
 * Builds the list of device property sections that the Aquarius data export reads, as a new list
 * each time DeviceProperties is read. Each section wraps named counter properties with their
 * address getters, a group number, a ModuleData for one module type and a title from AquariusText.
 * Adjustment sections use group 1 and counter sections use group 2, and the dDrive and dSens
 * modules each appear in both. The class keeps no fields, so the result depends only on the
 * constants and resources it reads.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport.Data
{
    /// <summary>
    /// Implements three interfaces but holds no state of its own; everything it exposes comes from
    /// the DeviceProperties getter below.
    /// </summary>
    public class DataExportProperties : IDataExportProperties, IDeviceProperties, IUniqueExtension
    {
        /// <summary>
        /// Defines the properties that can be read from the Aquarius device.
        /// </summary>
        public System.Collections.Generic.List<IDevicePropertiesList> DeviceProperties
        {
            // No list is cached, so each read allocates new sections and properties. A caller that
            // changes the returned list does not affect later reads.
            get
            {
                // Sections are added in a fixed order of dDrive adjustments, dSens adjustments,
                // Eva counters, dDrive counters, Burette counters and dSens counters, and the
                // returned list keeps that order.
                var dataExportProperties = new List<IDevicePropertiesList>();
                // Three dDrive adjustment values are held as doubles under the adjustments title
                // in group 1. Each property passes an empty string as its second argument,
                // together with its address getter.
                dataExportProperties.Add(new DevicePropertiesList(
                    new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(new CounterDoubleProperty("Aquarius:PistonForceAdjustment"),"", AquariusConstants.GetDDrivePistonForceAdjustmentPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("Aquarius:PistonHomeAdjustment"),"", AquariusConstants.GetDDrivePistonHomeAdjustmentPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("Aquarius:SpindleCompensationAdjustment"),"", AquariusConstants.GetDDriveSpindleCompensationAdjustmentPropertyAddress)
                    },
                    1,
                    new ModuleData(ModuleType.dDrive))
                {Name = AquariusText.AdjustmentsTitle});
                // dSens adjustment section with eight double values in offset and gain pairs. It
                // shares the adjustments title and group 1 with the dDrive section above, so only
                // its ModuleType.dSens separates the two.
                dataExportProperties.Add(new DevicePropertiesList(
                    new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(new CounterDoubleProperty("DacAdjOffsetIPol"),"", AquariusConstants.GetDSensorDacAdjOffsetIPolPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("DacAdjGainIPol"),"", AquariusConstants.GetDSensorDacAdjGainIPolPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("DacAdjOffsetUPol"),"", AquariusConstants.GetDSensorDacAdjOffsetUPolPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("DacAdjGainUPol"),"", AquariusConstants.GetDSensorDacAdjGainUPolPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("AdcOffsetUmeas"),"", AquariusConstants.GetDSensorAdcOffsetUmeasPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("AdcGainUmeas"),"", AquariusConstants.GetDSensorAdcGainUmeasPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("AdcOffsetImeas"),"", AquariusConstants.GetDSensorAdcOffsetImeasPropertyAddress),
                        new SingleStringDeviceProperty(new CounterDoubleProperty("AdcGainImeas"),"", AquariusConstants.GetDSensorAdcGainImeasPropertyAddress)
                    },
                    1,
                    new ModuleData(ModuleType.dSens))
                {Name = AquariusText.AdjustmentsTitle});
                // The two Eva counters use the constructor without the empty string argument, and
                // they take the address constants directly rather than the Get-prefixed ones used
                // elsewhere.
                dataExportProperties.Add(new DevicePropertiesList(
                    new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(
                            new CounterDoubleProperty("Aquarius:InternalMagneticStirrerRotationNumber"),AquariusConstants.MagneticStirrerRotationNumberPropertyAddress),
                        new SingleStringDeviceProperty(
                            new CounterDoubleProperty("Aquarius:InternalMagneticStirrerTimeInUse"), AquariusConstants.MagneticStirrerUsageTimePropertyAddress)
                    },
                    2,
                    new ModuleData(ModuleType.Eva))
                {Name = AquariusText.CountersTitle});
                
                // The piston pump drive appears twice, once under adjustments with group 1 and
                // once here under counters with group 2. Both sections carry
                // ModuleType.dDrive, so the title and the group number are what tell
                // them apart.
                dataExportProperties.Add(new DevicePropertiesList(
                    new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:StrokeCountOfPistonRod"),"", AquariusConstants.GetDDrivePistonStrokeCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:StrokeCountOfPistonMotor"),"", AquariusConstants.GetDDrivePistonMotorCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:ValveCountDDrive"),"", AquariusConstants.GetDDriveValveMoveCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:ValveBlockedCount"),"", AquariusConstants.GetDDriveValveBlockedCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:PistonBlockedCount"),"", AquariusConstants.GetDDrivePistonBlockedCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:MaximumTemperatureExceeded"),"", AquariusConstants.GetDDrivePistonStrokeHighTempCounterPropertyAddress)
                    },
                    2,
                    new ModuleData(ModuleType.dDrive))
                {Name = AquariusText.CountersTitle});


                //Burette Dosing Drive

                dataExportProperties.Add(new DevicePropertiesList(
                    new List<SingleStringBaseDeviceProperty>()
                    {
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:ValveCountBurette"),"", AquariusConstants.GetBuretteValveMoveCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:StrokeCountOfBuretteGlass"),"", AquariusConstants.GetBurettePistonStrokeCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:PistonBlockedCountBurette"),"", AquariusConstants.GetBurettePistonBlockedCounterPropertyAddress),
                        new SingleStringDeviceProperty(new CounterIntProperty("Aquarius:ValveBlockedCountBurette"),"", AquariusConstants.GetBuretteValveBlockedCounterPropertyAddress)
                    },
                    2,
                    new ModuleData(ModuleType.Burette))
                {Name = AquariusText.CountersTitle});

                // The single dSens counter is built in its own list before wrapping. This gives
                // the same shape as the inline lists above, one property in group 2 under
                // ModuleType.dSens. dSens therefore appears twice, like dDrive, once with group 1
                // and once with group 2.
                var sensorProperties = new List<SingleStringBaseDeviceProperty>();
                sensorProperties.Add(new SingleStringDeviceProperty(new CounterDoubleProperty("Aquarius:ActiveTime"), "", AquariusConstants.GetDSensorActiveTimePropertyAddress));
                dataExportProperties.Add(new DevicePropertiesList(
                    sensorProperties,
                    2,
                    new ModuleData(ModuleType.dSens))
                { Name = AquariusText.CountersTitle });
                // Returns six sections in total. Two of them are adjustment sections in group 1
                // and four are counter sections in group 2.
                return dataExportProperties;
            }
        }
        

        /// <summary>
        /// Has nothing to initialise, because every section is created inside the DeviceProperties
        /// getter whenever it is read.
        /// </summary>
        public DataExportProperties()
        {
        }
    }
}
