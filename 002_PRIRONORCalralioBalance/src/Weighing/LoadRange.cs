namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// Load range of a reading; IsNotAvailable means no range was given.
    /// </summary>
    public enum LoadRange
    {
        WeighingRange,
        Overload,
        Underload,
        IsNotAvailable
    }
}
