namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
  /// <inheritdoc />
  public class ModuleData : IModuleData
  {
    /// <inheritdoc />
    public string Name { get; }

    /// <inheritdoc />
    public string SerialNumber { get; }

    /// <inheritdoc />
    public ModuleType ModuleType { get; }

    /// <inheritdoc />
    public bool IsInDsm { get; }

    /// <summary>
    /// Unlike the other members this one stays settable after construction.
    /// </summary>
    public string SoftwareVersion { get; set; }

    /// <summary>
    /// Create Module Data object.
    /// </summary>
    /// <param name="name">Moduel/Sensor Name.</param>
    /// <param name="serialNumber">Module/Sensor Serial Number.</param>
    /// <param name="moduleType">Module type.</param>
    /// <param name="isInDsm">Module/Sensor is present in DSM.</param>
    /// <param name="softwareVersion">Software Version.</param>
    public ModuleData(string name, string serialNumber, ModuleType moduleType, bool isInDsm = false, string softwareVersion = "")
    {
      // Values are stored as given with no null checks; an omitted version defaults to an empty
      // string and an omitted DSM flag to false.
      Name = name;
      SerialNumber = serialNumber;
      ModuleType = moduleType;
      IsInDsm = isInDsm;
      SoftwareVersion = softwareVersion;
    }
  }
}
