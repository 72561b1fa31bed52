namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    /// <summary>
    /// A service date the pH meter refused to take.
    /// </summary>
    public enum ServiceDateErrorState
    {
        NoError,
        InvalidLastServiceDate,
        InvalidNextServiceDate
    }
}
