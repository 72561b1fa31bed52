namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// A weight read from a balance with the range it lay in, whether it was stable and the unit
    /// the balance displayed it in; the reading is null when the balance gave no value.
    /// </summary>
    public class WeightSample : IWeightSample
    {
        public WeightSample(Weight reading, LoadRange loadRange, bool isStable, Unit displayUnit)
        {
            Reading = reading;
            LoadRange = loadRange;
            IsStable = isStable;
            DisplayUnit = displayUnit;
        }

        public Weight Reading { get; }

        public LoadRange LoadRange { get; }

        public bool IsStable { get; }

        public Unit DisplayUnit { get; }
    }
}
