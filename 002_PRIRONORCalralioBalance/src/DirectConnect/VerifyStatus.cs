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
        Fail
    }
}
