namespace PRIRONOR.Calralio.Balance.OemBalances
{
    /// <summary>
    /// The weight provider of these balances: the weighing one, served by this part's WeightProvider.
    /// </summary>
    public interface IWeightProvider : Weighing.IWeightProvider
    {
    }
}
