/*
 * Type data loader for moisture analyzers that adds one final load step on top of the shared base
 * loader.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Properties;


namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TypeData
{
    public class TypeDataLoader : TypeDataBaseLoader, ITypeDataLoader, ITypeDataBaseLoader, INotifyPropertyChanged
    {
        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore)
            : base(sicsClient, typeDataStore)
        {
        }

        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            // Connector failures are swallowed, so the load still finishes when this command fails
            // or times out.
            try
            {
                // Status command XA0002 with I4, allowed 40000 ms, which is 40 seconds, before it
                // times out.
                SicsCommand engravingStatusCommand = new StatusCommand(SicsClient, "XA0002", "I4") { TimeoutMs = 40000 };
                await engravingStatusCommand.ExecuteAsync(cancellationToken, true, false);
            }
            catch (ConnectorException ex)
            {
            }
        }
    }
}
