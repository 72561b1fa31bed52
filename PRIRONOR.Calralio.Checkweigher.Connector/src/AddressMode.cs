namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// Whether the configured host is a dotted IPv4 address or a host name.
    /// </summary>
    public enum AddressMode
    {
        IpAddress,
        HostName
    }
}
