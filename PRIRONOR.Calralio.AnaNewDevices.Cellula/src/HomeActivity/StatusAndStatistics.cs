/*
 * Builds the set of statistic and version properties of a Cellula device and fills their values by
 * reading from the device. StatDeviceProperty describes a value by name key, type and optional
 * format. StatSingleStringDeviceProperty pairs that description with the device address to read
 * from. StatusAndStatistics creates all fourteen properties in its constructor, but they hold no
 * device value until InitializeDevice is awaited. InitializeDevice requests them one after another
 * through IDeviceCommunication, using a single cancellation token for every request.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.HomeActivity
{
    /// <summary>
    /// Passes the name key, String.Empty twice and false to the base constructor; only the key,
    /// type and optional format vary between instances.
    /// </summary>
    public class StatDeviceProperty : DeviceBaseProperty
    {
        /// <summary>
        /// Set only by the three-argument constructor and null otherwise; among the properties
        /// below, only LastServiceDate supplies a format.
        /// </summary>
        public string PropertyFormat { get; }
        /// <summary>
        /// Without a type argument the value type defaults to string.
        /// </summary>
        public StatDeviceProperty(string propertyNameKey) : base(propertyNameKey, String.Empty, String.Empty, typeof(string), false) { }

        public StatDeviceProperty(string propertyNameKey, Type propertyType) : base(propertyNameKey, String.Empty, String.Empty, propertyType, false) { }

        public StatDeviceProperty(string propertyNameKey, Type propertyType, string propertyFormat) : base(propertyNameKey, String.Empty, String.Empty, propertyType, false)
        {
            PropertyFormat = propertyFormat;
        }
    }

    public class StatSingleStringDeviceProperty : SingleStringDeviceProperty
    {
        /// <summary>
        /// Wraps a descriptor with its device address; the remaining base arguments are fixed to
        /// null and 1 for every statistic.
        /// </summary>
        public StatSingleStringDeviceProperty(DeviceBaseProperty property, string propertyAddress) : base(property, propertyAddress, null, 1){}
    }

    public class StatusAndStatistics
    {
        /// <summary>
        /// Used only by InitializeDevice to fetch each value by address.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Public fields assigned once in the constructor; the view model reads their CurrentValue
        /// and PropertyName.
        /// </summary>
        public StatSingleStringDeviceProperty LastServiceDateProperty;
        public StatSingleStringDeviceProperty NextServiceDateProperty;
        public StatSingleStringDeviceProperty FreeMemoryAvailableProperty;
        public StatSingleStringDeviceProperty TotalMemoryAvailableProperty;
        public StatSingleStringDeviceProperty TotalMeasurementsPerformedProperty;
        public StatSingleStringDeviceProperty TotalWorkingTimeOfBatteryProperty;
        public StatSingleStringDeviceProperty TotalWorkingTimeOfDeviceProperty;
        public StatSingleStringDeviceProperty TotalNumberOfFullChargingCyclesProperty;
        public StatSingleStringDeviceProperty TotalMeasurementsStoredProperty;
        public StatSingleStringDeviceProperty SWApplicationVersionCellCountAndViabilityProperty;
        public StatSingleStringDeviceProperty SWApplicationVersionCellCountProperty;
        public StatSingleStringDeviceProperty SWAlgoVersionCellCountAndViabilityProperty;
        public StatSingleStringDeviceProperty SWAlgoVersionCellCountProperty;
        public StatSingleStringDeviceProperty SWPlatformVersionProperty;

        /// <summary>
        /// Throws before any property is created, so an instance always has a communication
        /// channel.
        /// </summary>
        public StatusAndStatistics(IDeviceCommunication deviceCommunication)
        {
            if (deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            _deviceCommunication = deviceCommunication;

            // The only property built with a format string, "ToShortDateString".
            LastServiceDateProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Balance:LastServiceDate", typeof(DateTime), "ToShortDateString"), CellulaConstants.LastServiceDatePropertyAddress);
            NextServiceDateProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Balance:NextServiceDate", typeof(DateTime)), CellulaConstants.NextServiceDatePropertyAddress);
            // Memory, measurement, working-time and cycle counters are declared as int.
            FreeMemoryAvailableProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:FreeMemoryAvailable", typeof(int)), CellulaConstants.FreeMemoryAvailableAddress);
            TotalMemoryAvailableProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:TotalMemoryExisting", typeof(int)), CellulaConstants.TotalMemoryAvailableAddress);
            TotalMeasurementsStoredProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:NumberOfMeasurementsStored", typeof(int)), CellulaConstants.NumberOfMeasurementsStoredAddress);
            TotalMeasurementsPerformedProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:TotalNumberOfMeasurementsPerformed", typeof(int)), CellulaConstants.TotalNumberMeasurementAddress);
            TotalWorkingTimeOfBatteryProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:TotalWorkingtimeOfBattery", typeof(int)), CellulaConstants.TotalWorkingTimeOfBatteryAddress);
            TotalWorkingTimeOfDeviceProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:TotalWorkingtimeOfDevice", typeof(int)), CellulaConstants.TotalWorkingTimeOfDeviceAddress);
            TotalNumberOfFullChargingCyclesProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:TotalNumberOfFullChargingCycles", typeof(int)), CellulaConstants.TotalNumberOfFullChargingCyclesAddress);
            // The application and algorithm version properties reuse the name keys
            // "Cellula:CellCountAndViability" and "Cellula:CellCount" and differ only by address,
            // so their PropertyName values match in pairs.
            SWApplicationVersionCellCountAndViabilityProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:CellCountAndViability", typeof(string)), CellulaConstants.SWApplicationVersionCellCountAndViabilityAddress);
            SWApplicationVersionCellCountProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:CellCount", typeof(string)), CellulaConstants.SWApplicationVersionCellCountAddress);
            SWAlgoVersionCellCountAndViabilityProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:CellCountAndViability", typeof(string)), CellulaConstants.SWAlgoVersionCellCountAndViabilityAddress);
            SWAlgoVersionCellCountProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:CellCount", typeof(string)), CellulaConstants.SWAlgoVersionCellCountAddress);
            SWPlatformVersionProperty = new StatSingleStringDeviceProperty(new StatDeviceProperty("Cellula:SoftwarePlattform", typeof(string)), CellulaConstants.SWPlatformVersionAddress);
        }

        /// <summary>
        /// Each read is awaited before the next one starts, in a fixed order that differs from the
        /// field order. If a read throws or the token is cancelled, the exception propagates:
        /// properties already read keep their new values, and the rest keep whatever they held
        /// before.
        /// </summary>
        public async System.Threading.Tasks.Task InitializeDevice(System.Threading.CancellationToken cancellationToken)
        {
            // The raw result of GetProperty for the property's own address goes straight into
            // UpdateCurrentValueFromDevice.
            LastServiceDateProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, LastServiceDateProperty.PropertyAddress));
            NextServiceDateProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, NextServiceDateProperty.PropertyAddress));
            FreeMemoryAvailableProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, FreeMemoryAvailableProperty.PropertyAddress));
            TotalMemoryAvailableProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalMemoryAvailableProperty.PropertyAddress));
            TotalMeasurementsPerformedProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalMeasurementsPerformedProperty.PropertyAddress));
            TotalNumberOfFullChargingCyclesProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalNumberOfFullChargingCyclesProperty.PropertyAddress));
            TotalMeasurementsStoredProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalMeasurementsStoredProperty.PropertyAddress));
            TotalWorkingTimeOfBatteryProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalWorkingTimeOfBatteryProperty.PropertyAddress));
            TotalWorkingTimeOfDeviceProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, TotalWorkingTimeOfDeviceProperty.PropertyAddress));
            SWApplicationVersionCellCountAndViabilityProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, SWApplicationVersionCellCountAndViabilityProperty.PropertyAddress));
            SWApplicationVersionCellCountProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, SWApplicationVersionCellCountProperty.PropertyAddress));
            SWAlgoVersionCellCountAndViabilityProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, SWAlgoVersionCellCountAndViabilityProperty.PropertyAddress));
            SWAlgoVersionCellCountProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, SWAlgoVersionCellCountProperty.PropertyAddress));
            // This is the last read; the view model's FirmwareVersion shows this property's
            // CurrentValue.
            SWPlatformVersionProperty.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, SWPlatformVersionProperty.PropertyAddress));
        }
    }
}
