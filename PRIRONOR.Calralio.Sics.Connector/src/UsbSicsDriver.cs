/*
 * Driver record with a description and installer path, named in MissingDriverException.
 */
namespace PRIRONOR.Calralio.Sics.Connector
{
  public class UsbSicsDriver : IDriver, ISharedExtension
  {
    public string Description { get; set; }
    public string InstallerPath { get; set; }
  }
}
