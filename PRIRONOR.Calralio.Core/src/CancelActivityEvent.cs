namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// Published to have the shell cancel all running executables.
    /// </summary>
    public class CancelActivityEvent : IEvent
    {
        public bool IsCanceled { get; set; }
    }
}
