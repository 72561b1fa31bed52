namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// OperatingHours POCO.
    /// </summary>
    public class OperatingHours
    {
        /// <summary>
        /// Days
        /// </summary>
        public int Days { get; set; }
        /// <summary>
        /// Hours
        /// </summary>
        public int Hours { get; set; }
    }

    /// <summary>
    /// Duration POCO.
    /// </summary>
    public class Duration
    {
        /// <summary>
        /// Days
        /// </summary>
        public int Days { get; set; }
        /// <summary>
        /// Hours
        /// </summary>
        public int Hours { get; set; }
        /// <summary>
        /// Minutes
        /// </summary>
        public int Minutes { get; set; }
        /// <summary>
        /// Seconds
        /// </summary>
        public int Seconds { get; set; }
    }

    /// <summary>
    /// Application activation counter POCO.
    /// </summary>
    public class ApplicationActivationCounter
    {
        /// <summary>
        /// Gets the application.
        /// </summary>
        public Application Application { get; set; }
        /// <summary>
        /// Gets the application activations.
        /// </summary>
        public int Activations { get; set; }
    }
}
