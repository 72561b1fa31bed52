/*
 * Lets the user read and replace the serial number held under device id 9 through the SICS command
 * "XM1104". Activation reads the current number and copies it into the editable
 * NewMcpSerialNumber, and OnActivatedAsync then moves the state to EditState. In EditState,
 * Proceed validates the entry, writes it, forces a parameter refresh through the I14 reader,
 * stores a record of the new number and completes with success. Any failure in that sequence
 * switches to ErrorState, from which the next Proceed simply returns to EditState. Validation
 * rejects empty input, more than 12 characters, and any character other than a letter, a digit, an
 * underscore or a hyphen.
 */
using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;


namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.SetSerialNumber
{
	public class McpSerialNumberActivity : BaseActivity
	{
		public enum McpSetSerialNumberState
		{
			ReadyState,
			ErrorState,
			FinishedState,
			ReadyToFinishState,
			InitializeState,
			EditState
		}

		private readonly ISicsClient _sicsClient;
		/// <summary>
		/// Device id sent as the first argument of every XM1104 read and write in this class.
		/// </summary>
		private const int McpId = 9;

		private readonly IRecordService _recordService;
		private readonly I14Reader _i14Reader;
		
#region Properties

		public string CurrentMcpSerialNumber { get; private set; }

		public McpSerialNumberActivity.McpSetSerialNumberState ActMcpSetSerialNumberState
		{
			get
			{
				return _actMcpSetSerialNumberState;
			}
			set
			{
				_actMcpSetSerialNumberState = value;
				RaisePropertyChanged(nameof(this.ActMcpSetSerialNumberState));
			}
		}

		/// <summary>
		/// Stays InitializeState until OnActivatedAsync switches it to EditState.
		/// </summary>
		private McpSetSerialNumberState _actMcpSetSerialNumberState = McpSetSerialNumberState.InitializeState;

		public string NewMcpSerialNumber
		{
			get
			{
				return _newMcpSerialNumber;
			}
			set
			{
				_newMcpSerialNumber = value;
				RaisePropertyChanged(nameof(NewMcpSerialNumber));
				// The value is stored and announced before validation, so an ArgumentException
				// from here reaches the assigning caller with the new value already in place.
				CheckSerialNumber(value);
			}
		}

		private string _newMcpSerialNumber;
		
		#endregion Properties

		public McpSerialNumberActivity
		(
			IRecordService recordService,
			ISicsClient sicsClient,
			I14Reader i14Reader
		)
		{
			_sicsClient = sicsClient;
			_i14Reader = i14Reader;
			_recordService = recordService;
		}
		
#region Methods

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			try
			{
				await GetMcpSerialNumberAsync(cancellationToken);
				// Goes through the setter, so an empty or otherwise invalid number read from the
				// device throws ArgumentException, which the matching catch below ignores after
				// the value has been set.
				NewMcpSerialNumber = CurrentMcpSerialNumber;
			}
			catch (Connector.ConnectorException)
			{
				// Connector failures become ConnectionRequiredException, while any other error
				// except ArgumentException is wrapped with the instrument-busy text.
				throw new ConnectionRequiredException();
			}
			catch (ArgumentException)
			{
				// NOTE: Not always valid on initial call
			}
			catch (Exception ex)
			{
				throw new Exception(PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction, ex);
			}
		}

		protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
		{
			ActMcpSetSerialNumberState = McpSetSerialNumberState.EditState;
			await Task.FromResult(0);
		}

		public async Task Proceed()
		{
			// Only ErrorState and EditState are handled; calling Proceed in any other state, such
			// as before activation or after finishing, throws ArgumentOutOfRangeException.
			switch (ActMcpSetSerialNumberState)
			{
				case McpSetSerialNumberState.ErrorState: // NOTE: try again
					ActMcpSetSerialNumberState = McpSetSerialNumberState.EditState;
					break;
				case McpSetSerialNumberState.EditState:
					try
					{
						// The setter keeps a refused entry, so it is checked again before the write.
						CheckSerialNumber(NewMcpSerialNumber);
						// Uses the activity's own cancellation source, not a token from the
						// caller.
						await SetMcpSerialNumberAsync(CancellationTokenSource.Token);
						
						// If this refresh fails, the state still becomes ErrorState even though
						// the new number has already been written.
						await _i14Reader.ForceGetParameterAsync(_sicsClient, CancellationTokenSource.Token);
						// The state, the record and completion follow only after both device calls
						// succeed; an exception from CreateRecord also ends in ErrorState after
						// FinishedState was set.
						ActMcpSetSerialNumberState = McpSetSerialNumberState.FinishedState;
						CreateRecord();
						Result = ExecutorResult.Success;
						RaiseCompleted();
					}
					catch (Exception)
					{
						ActMcpSetSerialNumberState = McpSetSerialNumberState.ErrorState;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private static void CheckSerialNumber(string serialNumber)
		{
			if(string.IsNullOrEmpty(serialNumber))
			{
				throw new ArgumentException(string.Format(Text.ArgumentExceptionMinCharacters, 1));
			}
			if(serialNumber.Length > 12)
			{
				throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 12));
			}
			// The "^$" alternative cannot match here because empty input was rejected above, and
			// IgnoreCase lets lower-case letters pass: "ab-12_X" passes, while "AB 12" fails on
			// the space.
			if(!System.Text.RegularExpressions.Regex.IsMatch(serialNumber, "^$|^[A-Z0-9_-]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				throw new ArgumentException(Text.OnlyLettersAndNumbersPlus);
			}
		}

		#region Sics commands
		
		private async Task SetMcpSerialNumberAsync(CancellationToken cancellationToken)
		{
			await this.SetNewValue(McpId, NewMcpSerialNumber, cancellationToken);
        }

		private async Task GetMcpSerialNumberAsync(CancellationToken cancellationToken)
		{
			CurrentMcpSerialNumber = await this.GetActValue(McpId, cancellationToken);
		}

		private async Task SetNewValue(int deviceId, string actValue, CancellationToken cancellationToken)
		{
			// Sends the device id and then the value, with a 3000 ms timeout.
			await new StatusCommand(_sicsClient, "XM1104")
			{
				TimeoutMs = 3000
			}.AddArgument(deviceId)
				.AddArgument(actValue)
				.ExecuteAsync(cancellationToken);
		}

		private async Task<string> GetActValue(int deviceId, CancellationToken cancellationToken)
		{
			string actValue = "";

			// The reply must have exactly three items, and the third is the value; any other count
			// throws ResponseParsingException. If the callback is not invoked, the initial empty
			// string is returned.
			await new ListReadCommand(_sicsClient, data =>
			{
				if(data.Count != 3)
				{
					throw new ResponseParsingException();
				}
				actValue = data[2];
			}, "XM1104").AddArgument(deviceId).ExecuteAsync(cancellationToken);

			return actValue;
		}
		
		#endregion Sics commands

		private void CreateRecord()
		{
			// Builds a record with one title and one parameter holding the new number, then stores
			// it as one record under this class's full type name.
			var record = new FormattedResult();
			record.AppendTitle(new Title{ Key = "Balance:SerialNumber" });
			record.AppendParameter(new Parameter{ Key = "Balance:SerialNumber", Value = this.NewMcpSerialNumber });
			
			_recordService.StartRecord(GetType().FullName);
			_recordService.AppendPart(record);
			_recordService.FinishRecord();
		}
		
		#endregion

		public override string Name => DaVinciText.McpSetSerialNumberTitle;

		/// <summary>
		/// Counts as unsaved only while editing and only when the entry differs from the number
		/// read at activation.
		/// </summary>
		public override bool HasUnsavedData =>
			NewMcpSerialNumber != CurrentMcpSerialNumber
			&& ActMcpSetSerialNumberState == McpSetSerialNumberState.EditState;
	}
}
