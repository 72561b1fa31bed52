namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Something a device asks the user to see or confirm, with the remarks the user may add.
    /// </summary>
    public class UserInteraction
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Remarks { get; set; }

        public bool AllowsRemarks { get; set; }

        public bool AllowsRetry { get; set; }
    }
}
