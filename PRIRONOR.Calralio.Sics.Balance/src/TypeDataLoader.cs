/*
 * Finishes a type-data load by sending the XA0002 status command to the balance with a 20000 ms
 * timeout. A ConnectorException from this step is swallowed, so a connection failure at the end
 * does not fail the load, while other exceptions still propagate.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class TypeDataLoader : TypeDataBaseLoader, ITypeDataLoader
    {
        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore) : base(sicsClient, typeDataStore) { }

        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            try
            {
                var typeDataRead = new StatusCommand(SicsClient, "XA0002", "I4")
                {
                    TimeoutMs = 20000
                };

                await typeDataRead.ExecuteAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
            }
        }
    }
}
