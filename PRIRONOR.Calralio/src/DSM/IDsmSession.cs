namespace PRIRONOR.Calralio.DSM
{
    /// <summary>
    /// Represents a session at the DSM service.
    /// </summary>
    public interface IDsmSession
    {
        /// <summary>
        /// Version reported by the DSM service.
        /// </summary>
        string DsmVersion { get; }

        /// <summary>
        /// User of this session.
        /// </summary>
        IDsmUser User { get; }
    }
}
