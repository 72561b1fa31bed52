/*
 * Drives the formatting of the balance's alibi memory as a state machine held in State. Activation
 * first asks whether the balance is an approved model and, if not, parks the activity in NoLft.
 * Otherwise the activated step switches the balance to service mode and checks memory support,
 * ending in OldHardware, OldSoftware or Ready. FormatAsync runs only from Ready and ends in
 * ReadyToFinish or FormattingFailed. Finish restarts the balance where formatting was attempted
 * and then signals completion.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Inspection
{
	/// <summary>
	/// Represents the formating of a an alibi memory device.
	/// </summary>
	public class AlibiMemoryActivity : BaseActivity
	{
		private readonly IModularBalance _balance;
		private readonly IAlibiMemory _alibiMemory;
		private readonly IRecordService _recordService;
		private readonly IBalanceModeManager _balanceModeManager;

		/// <summary>
		/// Initializes the formating of an alibi memory device
		/// </summary>
		public AlibiMemoryActivity(IAlibiMemory alibiMemory, IModularBalance balance, IRecordService recordService, IBalanceModeManager balanceModeManager)
		{
			_alibiMemory = alibiMemory;
			_balance = balance;
			_recordService = recordService;
			_balanceModeManager = balanceModeManager;
		}

		/// <inheritdoc />
		public override string Name
		{
			get { return Text.AlibiMemoryTitle; }
		}

		private AlibiMemoryActivityState _state;

		/// <summary>
		/// Gets or sets the formating state of the activity
		/// </summary>
		public AlibiMemoryActivityState State
		{
			get
			{
				return _state;
			}
			private set
			{
				// Both notifications are raised because HasUnsavedData is computed from State;
				// assigning the current value raises neither.
				if (value != _state)
				{
					_state = value;
					RaisePropertyChanged("State");
					RaisePropertyChanged("HasUnsavedData");
				}
			}
		}

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            try
		    {
		        bool verificationSupport = await _balance.IsApprovedModel(cancellationToken);
		        if (verificationSupport == false)
		        {
		            State = AlibiMemoryActivityState.NoLft;
		        }
            }
		    catch (Connector.ConnectorException)
		    {
		        // Only connector failures are translated into ConnectionRequiredException; any
		        // other exception from the approval query passes through unchanged.
		        throw new ConnectionRequiredException();
		    }
		}
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
		{
		    try
		    {
                // When activation has already set NoLft, this is skipped, so an unapproved balance
                // is never switched to service mode or queried for support.
                if (State == AlibiMemoryActivityState.Initialized)
                {
                    // The callback shows AwaitingServiceMode whenever EnsureModeAsync invokes it;
                    // the support check runs only after this await completes.
                    await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, mode => { State = AlibiMemoryActivityState.AwaitingServiceMode; }, CancellationTokenSource.Token);

                    AlibiMemorySupport support = await _alibiMemory.CheckSupportAsync(cancellationToken);

                    // Any support value other than the two not-supported cases is treated as
                    // Ready.
                    switch (support)
                    {
                        case AlibiMemorySupport.NotSupportedByHardware:
                            State = AlibiMemoryActivityState.OldHardware;
                            break;
                        case AlibiMemorySupport.NotSupportedBySoftware:
                            State = AlibiMemoryActivityState.OldSoftware;
                            break;
                        default:
                            State = AlibiMemoryActivityState.Ready;
                            break;
                    }
                }
            }
		    catch (Connector.ConnectorException)
		    {
		        throw new ConnectionRequiredException();
		    }
            // Reached only when nothing escaped the block above, so a connection failure skips the
            // base activated step.
            await base.OnActivatedAsync(cancellationToken);
		}

		/// <summary>
		/// Formats the device.
		/// </summary>
		public async Task FormatAsync()
		{
			if (State != AlibiMemoryActivityState.Ready)
			{
				throw new System.InvalidOperationException();
			}

			State = AlibiMemoryActivityState.Formatting;

			try
			{
				CurrentTask = _alibiMemory.FormatAsync(CancellationTokenSource.Token);
				await CurrentTask;
				// The record is written only after the format task completes; if writing it
				// throws, the catch below still marks the attempt FormattingFailed.
				CreateRecord();
				State = AlibiMemoryActivityState.ReadyToFinish;
			}
			catch (System.Exception)
			{
				// The state changes before the rethrow, so the caller sees the exception while
				// Finish is already allowed.
				State = AlibiMemoryActivityState.FormattingFailed;
				throw;
			}
		}

		public async Task Finish()
		{
			// Finish is accepted only in the end states, reached either after a format attempt or
			// when the function is unsupported.
			if ((State != AlibiMemoryActivityState.ReadyToFinish) && (State != AlibiMemoryActivityState.FormattingFailed) && (State != AlibiMemoryActivityState.NoLft) && (State != AlibiMemoryActivityState.OldSoftware) && (State != AlibiMemoryActivityState.OldHardware))
			{
				throw new System.InvalidOperationException();
			}

			// Given the guard above, this runs for ReadyToFinish and FormattingFailed, so the
			// balance restarts after any format attempt but not when formatting never began.
			if ((State != AlibiMemoryActivityState.NoLft) && (State != AlibiMemoryActivityState.OldSoftware) && (State != AlibiMemoryActivityState.OldHardware))
			{
				State = AlibiMemoryActivityState.Restarting;
				await _balance.RestartAsync(CancellationTokenSource.Token, false);
			}

			RaiseCompleted();
		}

		/// <summary>
		/// Creates balance record for the performed verification
		/// </summary>
		private void CreateRecord()
		{
			// Each record holds a single FormattedResult part and is keyed by this class's full
			// type name.
			_recordService.StartRecord(GetType().FullName);
			var formatedResult = new FormattedResult();
			_recordService.AppendPart(formatedResult);
			_recordService.FinishRecord(null);
		}

		/// <summary>
		/// Indicated if the activity have unsaved data
		/// </summary>
		public override bool HasUnsavedData
		{
			// True only between entering Formatting and that attempt succeeding or failing.
			get { return State == AlibiMemoryActivityState.Formatting; }
		}
	}
}
