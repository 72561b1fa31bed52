namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// The service access levels a client logs in to the checkweigher with; the name, prefixed with "@", enters the
    /// response code of the LOGIN command.
    /// </summary>
    public enum AccessLevel
    {
        Service1,
        Service2,
        Service3
    }
}
