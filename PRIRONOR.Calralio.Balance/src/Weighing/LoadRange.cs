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
        IsNotAvailable,
        // Other names the code uses for these values.
        InRange = WeighingRange,
        Normal = WeighingRange,
        NormalRange = WeighingRange,
        Weighing = WeighingRange,
        InWeighingRange = WeighingRange,
        // Other names the code uses for these values.
        UnderLoad = Underload,
        OverLoad = Overload,
        InLoadRange = WeighingRange,
        NoWeighingAvailable = IsNotAvailable,
        // A range of its own that the industrial balance display (part 010) tells apart.
        SelfLevel = 4,
        // The names the Tigris balances (part 032) use.
        BuiltInWeightInProgress, OutOfRange, Range3, Unknown,
        // The names the moisture analyzers (part 027) use.
        OK = Unknown + 1,
        // The names the DropLet balances (part 017) use.
        InRangeTransient = IsNotAvailable
    }
}
