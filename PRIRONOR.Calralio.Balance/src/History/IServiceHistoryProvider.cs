using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// The service history: the services recorded in the balance.
    /// </summary>
    public interface IServiceHistoryProvider : IHistoryProvider
    {
    }
}
