namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    /// <summary>
    /// Outcome of a verification; NotDone and NotAvailable are neither pass nor fail.
    /// </summary>
    public enum VerifyStatus
    {
        NotDone,
        NotAvailable,
        Pass,
        Fail,
        // The names the DirectConnect activities use for the same outcomes.
        None = NotDone,
        NotChecked = NotAvailable,
        Failed = Fail
    }
}
