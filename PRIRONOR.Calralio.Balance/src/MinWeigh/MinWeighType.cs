namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    /// <summary>
    /// Explicit values fix each type's number, so reordering does not change stored values.
    /// </summary>
    public enum MinWeighType
    {
        WithoutCertivicate = 0,
        StaticWithPelnoTroCertivicate = 1,
        StaticWithThirdPartyCertivicate = 2,
        Dynamic = 3,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        None = WithoutCertivicate, Standard = 4, Formula = 5
    }
}
