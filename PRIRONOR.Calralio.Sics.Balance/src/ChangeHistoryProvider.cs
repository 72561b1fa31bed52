/*
 * Reads the balance's change history with the I27 list command and fills HistoryItems as records
 * arrive. ReadHistoryAsync cancels any earlier read, clears the list and starts ReadInternal
 * without awaiting it. Completion is signalled through Loaded and its PropertyChanged event
 * instead of the returned task. Each read owns a CancellationTokenSource fed by the caller's
 * token. _cancellationTokenSource points to the newest one, which CancelLoading and the next read
 * stop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class ChangeHistoryProvider: ObservableObject, IChangeHistoryProvider
	{
		private readonly ObservableCollection<IHistoryItem> _historyItems;
		private readonly ISicsClient _sicsClient;
		private CancellationTokenSource _cancellationTokenSource;
		private bool _loaded;

		public ObservableCollection<IHistoryItem> HistoryItems => _historyItems;

		public ChangeHistoryProvider(ISicsClient sicsClient)
		{
			_sicsClient = sicsClient;
			_historyItems = new ObservableCollection<IHistoryItem>();
		}

		public Task ReadHistoryAsync(CancellationToken cancellationToken)
		{
			_cancellationTokenSource?.Cancel();
			_historyItems.Clear();
			ReadInternal(cancellationToken);
			// Already complete before any record is read; watch Loaded to know when loading ends.
			return Task.FromResult(0);
		}

		/// <summary>
		/// All errors, cancellation included, are swallowed, and Loaded is set true in every case
		/// unless a newer read has taken over, so a waiting view is never left hanging.
		/// </summary>
		private async void ReadInternal(CancellationToken cancellationToken)
		{
			var cancellationTokenSource = new CancellationTokenSource();
			_cancellationTokenSource = cancellationTokenSource;
			try
			{
				// Cancelling the caller's token cancels this read's own source, as CancelLoading
				// or a newer read would.
				cancellationToken.Register(cancellationTokenSource.Cancel);

				Loaded = false;

				var command = new ListReadCommand(_sicsClient, data =>
				{
					// Drops records arriving after cancellation, so a superseded read cannot
					// append to the list cleared for the newer read.
					if (!cancellationTokenSource.IsCancellationRequested)
						ProcessNewItem(data);
				}, "I27");
				await command.ExecuteAsync(cancellationTokenSource.Token);
			}
			catch (Exception)
			{
				// ignored
			}
			finally
			{
				if (_cancellationTokenSource == cancellationTokenSource)
					Loaded = true;
			}
		}

		/// <summary>
		/// A record has 12 fields with "A" or "B" in field 0; a lone "A" means no records.
		/// </summary>
		protected virtual void ProcessNewItem(IReadOnlyList<string> data)
		{
			if (data[0] == "A" && data.Count == 1)
				return; // Zero records found.

			if (data.Count != 12 || (data[0] != "A" && data[0] != "B"))
				throw new ResponseParsingException();

			var historyItem = new ChangeHistoryItem
			{
				Name = data[9],
				OldValue = data[10],
				NewValue = data[11]
			};
			// Fields 2 to 6 hold day, month, year, hour and minute; seconds are fixed at 0, and
			// out-of-range values make the DateTime constructor throw.
			historyItem.Timestamp = new DateTime(int.Parse(data[4]), int.Parse(data[3]), int.Parse(data[2]), int.Parse(data[5]), int.Parse(data[6]), 0);

			_historyItems.Add(historyItem);
		}

		/// <summary>
		/// Raises PropertyChanged on every set, even when the value is unchanged.
		/// </summary>
		public bool Loaded
		{
			get { return _loaded; }
			set
			{
				_loaded = value;
				RaisePropertyChanged(nameof(Loaded));
			}
		}

		/// <summary>
		/// Stops only the newest read; its finally block then sets Loaded to true.
		/// </summary>
		public void CancelLoading()
		{
			_cancellationTokenSource?.Cancel();
		}
	}
}
