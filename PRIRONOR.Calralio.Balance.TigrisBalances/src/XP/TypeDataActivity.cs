/*
 * Loads type-data models, TDNRs and type-data sets for XP balances, which are either modular (a
 * bridge plus terminals) or compact. For modular balances it resolves the bridge model and up to
 * two terminal models through the decomposer. It then reads TDNRs and hardware identification from
 * the device and builds de-duplicated type-data set arrays. The view model reads these arrays. The
 * activity also switches a modular balance into compact mode through the mode manager.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP
{
	public class TypeDataActivity : TypeDataBaseActivity
	{
		readonly ICore _core;
		/// <summary>
		/// Holds the second terminal's model, which is exposed as OtherTerminalModel.
		/// </summary>
		BalanceModel _terminalModel2;

		protected ICore Core => _core;

		public BalanceModel OtherTerminalModel
		{
			get => _terminalModel2;
			set
			{
				// Change notification is raised only when the new value differs from the current
				// one.
				if (value != _terminalModel2)
				{
					_terminalModel2 = value;
					RaisePropertyChanged(nameof(OtherTerminalModel));
				}
			}
		}

		public TypeDataSet[] OtherTerminalTypeDataSets { get; set; }

		public TypeDataActivity(IBalanceInfo balanceInfo, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceModelDecomposer decomposer, ITypeDataStore typeDataStore, ITypeDataBaseLoader typeDataLoader, IEventNotifier eventNotifier, IRecordService recordService, ICore core)
			: base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier, recordService)
		{
			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}

			_core = core;
		}

		protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
		{
			// For a modular balance, the balance model name is translated to the bridge model
			// before it is looked up in the type-data store.
			Model = BalanceInfo.ModelName;

			var model = Model;

			try
			{
				if (IsModularBalance)
				{
					model = ((IModularBalanceModelDecomposer) Decomposer).GetBridgeModelByBalanceModel(Model);
				}

				MainModel = TypeDataStore.SearchModel(model);
			}
			catch (Exception ex)
			{
				// A failed model lookup is only logged, so MainModel keeps whatever value it had
				// and the device reads below still run.
				Logger.Error(ex);
			}

			if (IsModularBalance)
			{
				var terminalModels = ((ModelDecomposer)Decomposer).GetTerminalModelsByBalanceModel(Model);

				// Index counts only successful lookups. If the first terminal lookup throws, the
				// index stays at 0 and the next terminal model fills TerminalModel instead. Models
				// found after the second are looked up but not stored.
				var index = 0;

				foreach(var terminalModel in terminalModels)
				{
					try
					{
						if (index == 0)
						{
							TerminalModel = TypeDataStore.SearchModel(terminalModel);
						}

						if (index == 1)
						{
							OtherTerminalModel = TypeDataStore.SearchModel(terminalModel);
						}
						index++;
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
					}
				}
			}

			try
			{
				if (IsModularBalance)
				{
					MainTdnr = await ((IModularBalance) Balance).GetBridgeTdnrAsync(cancellationToken);
					TerminalTdnr = await ((IModularBalance) Balance).GetTerminalTdnrAsync(cancellationToken);
				}
				else
				{
					MainTdnr = await ((ICompactBalance) Balance).GetTdnrAsync(cancellationToken);
				}

				HwID = await Balance.GetHardwareIdentification(cancellationToken);

				if (MainModel != null)
				{
					// The main sets are filtered by the hardware ID, then de-duplicated by Tdnr,
					// keeping the first set for each. For example, sets with Tdnr A, A, B give two
					// entries.
					MainTypeDataSets = MainModel.TypeDataSetsByHwId(HwID).GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();
				}

				// The terminal sets are not filtered by hardware ID. They stay null when no
				// terminal model was found.
				TerminalTypeDataSets = TerminalModel?.AllTypeDataSets.GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();

				OtherTerminalTypeDataSets = OtherTerminalModel?.AllTypeDataSets.GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();
			}
			catch (ConnectorException)
			{
				// A connector failure during the device reads is reported as a requirement to
				// connect. Any other failure is wrapped with the instrument-busy message.
				throw new ConnectionRequiredException();
			}
			catch (Exception ex)
			{
				throw new Exception(Text.InstrumentBusyInstruction, ex);
			}
		}

		protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
		{
			// The callback maps EnsureSuccessful to TerminalMode, and any other mode-manager state
			// to FailedToEnsureTerminalMode.
			await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(_core, BalanceMode.ModularBalanceCompact, state => State = state == BalanceModeManagerState.EnsureSuccessful ? TypeDataActivityState.TerminalMode : TypeDataActivityState.FailedToEnsureTerminalMode, cancellationToken);
		}
	}
}
