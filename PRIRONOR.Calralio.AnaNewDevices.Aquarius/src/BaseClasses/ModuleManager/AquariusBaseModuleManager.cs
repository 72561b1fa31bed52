/*
 * Maps an Aquarius test type to a new settings object for the module that test concerns: drive,
 * burette, sensor or generator. GetModuleTestSettings is not virtual, so derived module managers
 * inherit this mapping unchanged while adding their own module bookkeeping through
 * BaseModuleManager. No state is kept between calls, and every matched case constructs a fresh
 * object. Callers receive the object only through IModuleTestSettings.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

    /// <summary>
    ///     Holds information about which modules are connected to the Aquarius Instrument.
    /// </summary>
    public abstract class AquariusBaseModuleManager : BaseModuleManager, IAquariusBaseModuleManager
    {
        /// <summary>
        ///     Gets the module test settings.
        /// </summary>
        /// <param name="testType">Type of the test.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>Settings module test settings.</returns>
        public IModuleTestSettings GetModuleTestSettings(AquariusTest testType, string serialNumber)
        {
            // Tests are grouped by module kind, and each group gets its own settings type; both
            // the serial number and the test type are passed through.
            switch (testType)
            {
                // The first three piston tests share DDriveTestSettings. Because testType is
                // handed on, the settings object can tell which piston test it serves.
                case AquariusTest.MovePiston:
                    return new DDriveTestSettings(serialNumber, testType);
                case AquariusTest.PistonForce:
                    return new DDriveTestSettings(serialNumber, testType);
                case AquariusTest.PistonStroke:
                    return new DDriveTestSettings(serialNumber, testType);
                // Home position adjustment uses test settings, not DDriveCalibrationSettings, so
                // it is handled like the piston tests above rather than like the drive
                // calibrations below.
                case AquariusTest.PistonHomePositionAdjustment:
                    return new DDriveTestSettings(
                        serialNumber,
                        testType);
                // Rinse and RFID burette tests use BuretteTestSettings, which is kept apart from
                // the BuretteCalibrationSettings used by the nine calibration cases.
                case AquariusTest.RinseBurette:
                    return new BuretteTestSettings(serialNumber, testType);
                case AquariusTest.BuretteRfid:
                    return new BuretteTestSettings(serialNumber, testType);
                // Five sensor cases, from communication to polarized sensor adjustment, share
                // DSensTestSettings. Sensor calibration uses its own type further down.
                case AquariusTest.SensorCommunication:
                    return new DSensTestSettings(serialNumber, testType);
                case AquariusTest.SensorFunctional:
                    return new DSensTestSettings(serialNumber, testType);
                case AquariusTest.SensorCable:
                    return new DSensTestSettings(serialNumber, testType);
                case AquariusTest.SensorCableAdditional:
                    return new DSensTestSettings(serialNumber, testType);
                case AquariusTest.PolarizedSensorAdjustment:
                    return new DSensTestSettings(serialNumber, testType);
                // The 65 mm and 40 mm calibrations share one settings type and differ only by
                // testType.
                case AquariusTest.CalibrateDDrive65mm:
                    return new DDriveCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateDDrive40mm:
                    return new DDriveCalibrationSettings(
                        serialNumber,
                        testType);
                // Only one sensor calibration exists, so DSensCalibrationSettings serves this
                // single case.
                case AquariusTest.CalibrateDSens:
                    return new DSensCalibrationSettings(serialNumber, testType);
                // All nine burette calibrations, plain, reference and ISO at 10, 50 and 100
                // percent, share BuretteCalibrationSettings.
                case AquariusTest.CalibrateBurette10Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateBurette50Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateBurette100Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateReferenceBurette10Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateReferenceBurette50Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateReferenceBurette100Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateISOBurette10Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateISOBurette50Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                case AquariusTest.CalibrateISOBurette100Percent:
                    return new BuretteCalibrationSettings(
                        serialNumber,
                        testType);
                // Each of the three generator cases gets a type of its own: the functional test,
                // the interface adjustment and the interface calibration.
                case AquariusTest.GeneratorElectrodeFunctional:
                    return new GeneratorElectrodeTestSettings(serialNumber, testType);
                case AquariusTest.GeneratorInterfaceAdjustment:
                    return new GeneratorInterfaceAdjustmentSettings(serialNumber, testType);
                case AquariusTest.CalibrateGeneratorInterface:
                    return new GeneratorInterfaceCalibrationSettings(serialNumber, testType);
                // Any test without a case returns null, so callers must check for null before
                // using the result.
                default:
                    // Neither serialNumber nor testType is checked here, so a null or empty serial
                    // number reaches the settings constructors unchanged. For example, an
                    // AquariusTest value added to the enum without a matching case returns null
                    // instead of throwing.
                    return null;
            }
        }
    }
}
