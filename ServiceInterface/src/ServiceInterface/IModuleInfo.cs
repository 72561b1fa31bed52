/*
 * Identity, serial number and version strings of one instrument module, keyed by a numeric Id.
 */
namespace ServiceInterface
{
    public interface IModuleInfo
    {
        int Id { get; }
        string Name { get; }
        string SerialNumber { get; }
        string SoftwareVersion { get; }
        string HardwareVersion { get; }
    }
}
