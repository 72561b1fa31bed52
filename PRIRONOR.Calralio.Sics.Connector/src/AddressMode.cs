/*
 * Selects whether an address is given as an IP address or a DNS name.
 */
namespace PRIRONOR.Calralio.Sics.Connector
{
  public enum AddressMode
  {
    IpAddress = 0,
    DnsName = 1,
  }
}
