namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// How one run of a command goes; see <see cref="SicsCommand.ExecuteAsync"/> for each flag.
    /// </summary>
    public class ExecutionOptions
    {
        public bool ThrowIfSicsError { get; set; } = true;
        public bool UseExecQueue { get; set; } = true;
        public bool RethrowExceptions { get; set; } = true;
        public bool ResponseTimeCheck { get; set; } = true;
        public bool ParseResponse { get; set; } = true;
        public bool DiscardData { get; set; }
        public bool WaitForIdle { get; set; }
        public bool Transparent { get; set; }
        public bool SkipDefaultAnswer { get; set; }
    }
}
