namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor
{
    /// <summary>
    /// Tower end positions
    /// </summary>
    public enum DrabeBexTowerEndPos
    {
        /// <summary>
        /// Position in UP position
        /// </summary>
        TowerUp,

        /// <summary>
        /// Position in DOWN position
        /// </summary>
        TowerDown
    }
}
