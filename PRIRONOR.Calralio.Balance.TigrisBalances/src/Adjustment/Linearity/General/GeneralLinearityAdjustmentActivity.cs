/*
 * Runs a linearity adjustment through the injected adjustment object. It first brings the balance
 * to Standby mode and reads the block 7 setting that chooses the linearity method. It then repeats
 * the adjustment in a loop, publishing Result and State and parking on _semaphore after each run,
 * until AsyncReq becomes Cancel, Done or Exit. A record is created for Done and Exit, and every
 * ending other than Done resets to Select.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
#pragma warning disable CS1591
#pragma warning disable CS1573

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General
{
	public class GeneralLinearityAdjustmentActivity : LinearityBaseAdjustmentActivity
	{
		#region Fields

		/// <summary>
		/// Supplies Block7Setting, which RunAsync maps to the linearity method passed to each
		/// Execute call.
		/// </summary>
		protected readonly IXp1700Command _xp1700Setting;

		#endregion

		#region Constructors

		public GeneralLinearityAdjustmentActivity(
			ILinearityAdjustment adjustment,
			ITestSpecificationProvider testSpecificationProvider,
			IBuiltInWeights builtInWeights,
			ICore core,
			IBalanceModeManager balanceModeManager,
			IRecordService recordService,
			IBalance balance,
			IXp1700Command xp1700Setting,
			IEventNotifier eventNotifier)
			: base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
		{
			// The setting is used on every run, so a null value is rejected at construction.
			if (xp1700Setting == null)
				throw new ArgumentNullException("xp1700Setting");
			_xp1700Setting = xp1700Setting;
		}

		#endregion

		#region RunActivity

		protected override Task OnActivatedAsync(CancellationToken cancellationToken)
		{
			// Activation only shows the method selection state; the returned task is already
			// completed.
			State = LinearityState.Select;
			return Task.FromResult(0);
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			State = LinearityState.WaitForMode;
			try
			{
				// The callback converts mode manager states into InitBalance or WaitForBalance
				// while the balance changes to Standby.
				await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(Core, BalanceMode.Standby, new Action<BalanceModeManagerState>(ModeManager_StateChanged), cancellationToken);

				await _xp1700Setting.GetXp1700SettingBlock7(cancellationToken);
				// For example, 0 gives FourPoint, 1 gives DeltaTDefault and 2 gives
				// ThreePointInternal, and any other value falls back to DeltaTDefault.
				switch (_xp1700Setting.Block7Setting)
				{
					case 0: //Default
						SelectedMethod = LinearityMethod.FourPoint;
						break;
					case 1: //Delta-T
						SelectedMethod = LinearityMethod.DeltaTDefault;
						break;
					case 2: //Delta-T Int Point
						SelectedMethod = LinearityMethod.ThreePointInternal;
						break;
					default:
						SelectedMethod = LinearityMethod.DeltaTDefault;
						break;
				}
			}
			catch (OperationCanceledException ex)
			{
				Logger.Error(ex);
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				// Failures other than cancellation are rethrown with the busy-instrument
				// instruction text, and the original error is kept as the inner exception.
				throw new Exception(Text.InstrumentBusyInstruction, ex);
			}

			ZeroFailed = false;

			// Starting the count at 0 makes every WaitAsync below block until something releases
			// the semaphore.
			_semaphore = new SemaphoreSlim(0); //Set semaphore value to 0
			AsyncReq = AsyncRequest.Start;

			await StartStatusRecord(cancellationToken);

			while (AsyncReq != AsyncRequest.Cancel && AsyncReq != AsyncRequest.Done && AsyncReq != AsyncRequest.Exit)
			{
				AsyncReq = AsyncRequest.Start;
				Result = ExecutorResult.Incomplete_No_logout;
				Steps.Clear();

				// Linking to the outer token lets a single pass be cancelled on its own, while
				// outer cancellation still stops it.
				using (_subTaskCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
				{
					var subTaskCancellationToken = _subTaskCancellationToken.Token;

					try
					{
						// The handler is added on each pass and removed in finally, so repeated
						// passes never stack handlers.
						Adjustment.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_adjustment_PropertyChanged);
						await Adjustment.Execute(SelectedMethod, subTaskCancellationToken);

						if (Steps.Any())
						{
							Steps.Last().Timestamp = DateTime.Now;
						}
						Result = Adjustment.ExecutorResult;
						State = LinearityState.Results_finished;
						await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
						// An internal error together with a Cancel request returns to Select
						// without waiting, a timeout sets ZeroFailed, and any other result clears
						// the steps and rethrows.
						if ((Adjustment.ExecutorResult == ExecutorResult.Failed_internal_error))
						{
							if (AsyncReq == AsyncRequest.Cancel)
							{
								State = LinearityState.Select;
							}
							else
							{
								Result = ExecutorResult.Failed_internal_error;
								State = LinearityState.Results_finished;
								await _semaphore.WaitAsync(cancellationToken);
							}
						}
						else if (Adjustment.ExecutorResult == ExecutorResult.Failed_timeout)
						{
							ZeroFailed = true;
							Result = ExecutorResult.Failed_timeout;
							State = LinearityState.Results_finished;
							await _semaphore.WaitAsync(cancellationToken);
						}
						else
						{
							Result = ExecutorResult.Incomplete_No_logout;
							Steps.Clear();
							State = LinearityState.Select;
							throw;
						}
					}
					finally
					{
						Adjustment.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_adjustment_PropertyChanged);
					}
				}
			}

			// Exit also writes a record but, unlike Done, does not raise completion and ends back
			// in Select.
			if (AsyncReq == AsyncRequest.Done)
			{
				await CreateRecord(cancellationToken);

				State = LinearityState.Result_history;
				RaiseCompleted();
			}
			else
			{
				if (AsyncReq == AsyncRequest.Exit) //Exit at foreground <=> Cancel at background
				{
					await CreateRecord(cancellationToken);
				}
				Steps.Clear();
				State = LinearityState.Select;
				Result = ExecutorResult.Incomplete_No_logout;
			}
		}

		private void ModeManager_StateChanged(BalanceModeManagerState state)
		{
			// Change maps to InitBalance; every other mode manager state maps to WaitForBalance.
			State = (state == BalanceModeManagerState.Change) ? LinearityState.InitBalance : LinearityState.WaitForBalance;
		}

		#endregion
	}
}
