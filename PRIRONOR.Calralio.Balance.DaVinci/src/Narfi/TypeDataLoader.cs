/*
 * Extends the base type-data loader by overriding its end step to send one status command through
 * the inherited Sics client.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi
{
    public class TypeDataLoader : TypeDataBaseLoader
    {
        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore) : base(sicsClient, typeDataStore)
        {
        }

        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            try
            {
                // Any exception from this command, including a cancellation, is caught and
                // discarded, so it never reaches the caller.
                await new StatusCommand(SicsClient, "XP0400", null).ExecuteAsync(cancellationToken, true, false);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
