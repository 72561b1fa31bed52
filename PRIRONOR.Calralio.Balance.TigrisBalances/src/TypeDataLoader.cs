using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
	/// <summary>
	/// Type data loader for DaVinci balances.
	/// </summary>
	public class TypeDataLoader : TypeDataBaseLoader
	{
		/// <summary>
		/// Initialise a new instance of this class.
		/// </summary>
		/// <param name="sicsClient">SicsClient used to communicate with the balance.</param>
		/// <param name="typeDataStore">Store the data will be saved into.</param>
		public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore) :
			base(sicsClient, typeDataStore)
		{
		}

		/// <summary>
		/// Ends the loading by restarting the balance; needed for activating I14 info for
		/// most balances.
		/// </summary>
		/// <param name="cancellationToken">Token used to cancel operation.</param>
		/// <example><code source="Balance/Tests/System/Balance.Tests.System/
		///BalanceTypeDataLoaderTests.cs" lang="cs" region="LoadEndStepsTestMaterial" /><code
		///  source="Balance/Tests/System/Balance.Tests.System/BalanceTypeDataLoaderTests.cs"
		/// lang="cs" region="SendRestart" /></example>
		protected override async Task LoadEndSteps(CancellationToken cancellationToken)
		{
			// The restart may close the connection before the balance answers, so a
			// ConnectorException is treated as the restart having happened. The 20 s timeout
			// allows time for the reply before the device goes down. Other exceptions propagate.
			try
			{
				await new StatusCommand(SicsClient, "XA0002", "I4") { TimeoutMs = 20000}.
					ExecuteAsync(cancellationToken, true, false);
			}
			catch (ConnectorException)
			{
				// Restart cmd may time out but restart still happens; see WESX-5488.
			}
		}
	}
}
