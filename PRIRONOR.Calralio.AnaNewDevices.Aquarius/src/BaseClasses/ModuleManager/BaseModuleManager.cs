using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
  /// <summary>
  /// Retrieve data of connected titration modules and sensors.
  /// </summary>
  public abstract class BaseModuleManager : IBaseModuleManager, IUniqueExtension
  {
    #region GetModuleNamesAndSerialNumbersAsync

    /// <summary>
    /// Retrieves the module names and serial numbers of the modules that are connected to the instrument.
    /// </summary>
    /// <param name="moduleType">Module type the list will include.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>List of connected modules of type ModuleType.</returns>
    public virtual async Task<IEnumerable<IModuleData>> GetModuleNamesAndSerialNumbersAsync(ModuleType moduleType, CancellationToken cancellationToken)
    {
      // Built as List<ModuleData> so the empty early return and the full result share one concrete
      // type behind IEnumerable<IModuleData>.
      var modules = new List<ModuleData>();
      var numberOfModules = await GetNumberOfModules(moduleType, cancellationToken);
      // Zero or a negative count yields an empty list rather than an error, so callers need no
      // null check.
      if (numberOfModules < 1)
      {
        return modules;
      }

      // Module numbers are 1-based to match GetModuleSerialNumberAsync and GetSoftwareVersion;
      // three modules are queried as 1, 2 and 3.
      for (var moduleNumber = 1; moduleNumber <= numberOfModules; moduleNumber++)
      {
        // The serial number is fetched first because the name, version and DSM lookups below all
        // take it as input.
        var moduleSerialNumber = await GetModuleSerialNumberAsync(moduleType, moduleNumber, cancellationToken);
        var moduleName = GetModuleName(moduleType, moduleNumber, moduleSerialNumber);
        var softwareVersion = GetSoftwareVersion(moduleType, moduleNumber, moduleSerialNumber);
        // Modules are queried one after another, so the total time grows with the module count;
        // cancellation is passed only to the serial number query, not to the DSM check.
        var isInDsm = await IsDeviceInDsm(moduleType, moduleSerialNumber);
        modules.Add(new ModuleData(moduleName, moduleSerialNumber, moduleType, isInDsm, softwareVersion));
      }

      return modules;
    }

    /// <summary>
    /// Retrieves the module names and serial numbers of the modules that are connected to the instrument.
    /// </summary>
    /// <param name="moduleType">Module type to get the serial numbers for.</param>
    /// <param name="moduleNumber">The number of the module. Note: starts counting at 1!</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Serial number of the module.</returns>
    public abstract Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken);

    /// <summary>
    /// Retrieve number of connected modules or sensors.
    /// </summary>
    /// <param name="moduleType">Module or sensor type to retrieve count for.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Number of connected modules or sensors.</returns>
    protected abstract Task<int> GetNumberOfModules(ModuleType moduleType, CancellationToken cancellationToken);

    /// <summary>
    /// Retrieve name of the module or sensor from index.
    /// </summary>
    /// <param name="moduleType">Module or sensor type to retrieve title for.</param>
    /// <param name="moduleNumber">The number of the module.</param>
    /// <param name="moduleSerialNumber">The serial number of the module.</param>
    /// <returns>Name of the module or sensor.</returns>
    protected abstract string GetModuleName(ModuleType moduleType, int moduleNumber, string moduleSerialNumber);
    #endregion

    #region IsModuleInDsm

    /// <inheritdoc />
    public abstract Task<bool> IsDeviceInDsm(ModuleType moduleType, string serialNumber);
    #endregion IsModuleInDsm

    #region GetModuleTestSettings

    /// <summary>
    /// Returns the Test Settings for the specified test and module serial number.
    /// </summary>
    /// <param name="testType">Type of test for which to retrieve settings.</param>
    /// <param name="serialNumber">Serial number of the device for which to retrieve settings.</param>
    /// <returns>The specific module tests settings.</returns>
    public ModuleTestSettings.IModuleTestSettings GetModuleTestSettings(Executor.AquariusTest testType, string serialNumber)
    {
      // Test types that share a settings class are grouped; a new test type must be added here or
      // it falls through to null.
      switch (testType)
      {
        case Executor.AquariusTest.MovePiston:
        case Executor.AquariusTest.PistonForce:
        case Executor.AquariusTest.PistonStroke:
        case Executor.AquariusTest.PistonHomePositionAdjustment:
          return new ModuleTestSettings.DDriveTestSettings(serialNumber, testType);

        case Executor.AquariusTest.RinseBurette:
        case Executor.AquariusTest.BuretteRfid:
          return new ModuleTestSettings.BuretteTestSettings(serialNumber, testType);

        case Executor.AquariusTest.SensorCommunication:
        case Executor.AquariusTest.SensorFunctional:
        case Executor.AquariusTest.SensorCable:
        case Executor.AquariusTest.PolarizedSensorAdjustment:
          return new ModuleTestSettings.DSensTestSettings(serialNumber, testType);

        // Both drive sizes share one calibration settings class; the test type passed in tells
        // them apart.
        case Executor.AquariusTest.CalibrateDDrive65mm:
        case Executor.AquariusTest.CalibrateDDrive40mm:
          return new ModuleTestSettings.DDriveCalibrationSettings(serialNumber, testType);

        case Executor.AquariusTest.CalibrateDSens:
          return new ModuleTestSettings.DSensCalibrationSettings(serialNumber, testType);

        case Executor.AquariusTest.CalibrateBurette10Percent:
        case Executor.AquariusTest.CalibrateBurette50Percent:
        case Executor.AquariusTest.CalibrateBurette100Percent:
        case Executor.AquariusTest.CalibrateReferenceBurette10Percent:
        case Executor.AquariusTest.CalibrateReferenceBurette50Percent:
        case Executor.AquariusTest.CalibrateReferenceBurette100Percent:
          return new ModuleTestSettings.BuretteCalibrationSettings(serialNumber, testType);

        // Unlisted test types return null, so callers must check before use.
        default:
          return null;
      }
    }
    #endregion GetModuleTestSettings

    /// <summary>
    /// Default does nothing and completes at once; derived managers override it when they need
    /// setup.
    /// </summary>
    public virtual Task Initialize(CancellationToken cancellationToken)
    {
      return Task.FromResult(0);
    }

    /// <summary>
    /// Retrieve software version from titration module.
    /// </summary>
    /// <param name="moduleType">Module type to get the software version for.</param>
    /// <param name="moduleNumber">The number of the module. Note: starts counting at 1!</param>
    /// <param name="moduleSerialNumber">The serial number of the module.</param>
    /// <returns>Software version of the module.</returns>
    protected abstract string GetSoftwareVersion(ModuleType moduleType, int moduleNumber, string moduleSerialNumber);
  }
}
