/*
 * Extends the shared type data loader for this balance family with one extra status command that
 * runs over the SICS client at the end of loading.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    public class TypeDataLoader : TypeDataBaseLoader
    {
        /// <summary>
        /// Both dependencies go straight to the base loader, and the SicsClient used below comes
        /// from it.
        /// </summary>
        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore) : base(sicsClient, typeDataStore)
        {
        }

        /// <summary>
        /// Sends the XP0701 status command after type data is loaded and waits up to 20000 ms.
        /// </summary>
        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            // A ConnectorException from the command is caught and ignored, so the end step still
            // completes when the status command fails.
            try
            {
                SicsCommand statusCommand = new StatusCommand(SicsClient, "XP0701", "I4") { TimeoutMs=20000 };
                await statusCommand.ExecuteAsync(cancellationToken, true, false);
            }
            catch (ConnectorException)
            {
                    
            }
        }
    }
}
