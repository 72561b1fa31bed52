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
    }
}
