/*
 * Reads the firmware history with one list-read command and turns each record into a
 * FirmwareHistoryItem in an observable collection. ReadHistoryAsync clears that collection before
 * reading. Command errors are rethrown as InvalidOperationException with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class FirmwareHistoryProvider : IFirmwareHistoryProvider
	{
		private readonly ObservableCollection<IHistoryItem> _historyItems;

		protected readonly ISicsClient _sicsClient;

		public ObservableCollection<IHistoryItem> HistoryItems
		{
			get
			{
				return this._historyItems;
			}
		}

		public FirmwareHistoryProvider(ISicsClient sicsClient)
		{
			this._sicsClient = sicsClient;
			this._historyItems = new ObservableCollection<IHistoryItem>();
		}

		public virtual async Task ReadHistoryAsync(CancellationToken cancellationToken)
		{
			this._historyItems.Clear();
			// A syntax error is reported as a function the firmware does not support, with the
			// original kept as the inner exception. A failed command is reported as an empty
			// history with no inner exception.
			try
			{
				await (new ListReadCommand(this._sicsClient, new ListReadCommand.ProcessNewItemDelegate(this.ProcessNewItem), "XU0004")).ExecuteAsync(cancellationToken, true, false);
			}
			catch (SyntaxErrorException syntaxErrorException)
			{
				throw new InvalidOperationException(Text.FunctionNotSupportedByFirmware, syntaxErrorException);
			}
			catch (CommandFailedException)
			{
				throw new InvalidOperationException(Text.TheSwHistoryIsEmptyAndCannotBeDisplayed);
			}
		}

		protected virtual void ProcessNewItem(IReadOnlyList<string> data)
		{
			// Any record whose first field is "A" is skipped, whatever its length.
			if (data[0] == "A")
			{
				return;
			}
			if (data.Count != 2)
			{
				throw new ResponseParsingException();
			}
			// Field 1 is split on single spaces: part 1 is the software id, part 2 the version,
			// part 3 the date as day.month.year and part 4 the time as hour:minute, with seconds
			// set to 0. Repeated spaces create empty parts and shift these positions.
			string[] parts = data[1].Split(new char[] { ' ' });
			if (parts.Length < 5)
			{
				throw new ResponseParsingException();
			}
			FirmwareHistoryItem firmwareHistoryItem = new FirmwareHistoryItem()
			{
				Name = "Terminal software"
			};
			string[] dateParts = parts[3].Split(new char[] { '.' });
			string[] timeParts = parts[4].Split(new char[] { ':' });
			firmwareHistoryItem.Timestamp = new DateTime(int.Parse(dateParts[2]), int.Parse(dateParts[1]), int.Parse(dateParts[0]), int.Parse(timeParts[0]), int.Parse(timeParts[1]), 0);
			firmwareHistoryItem.SoftwareId = parts[1];
			firmwareHistoryItem.Version = parts[2];
			this._historyItems.Add(firmwareHistoryItem);
		}
	}
}
