/*
 * Reads the balance's service history with the I85 list command into an observable collection.
 * ReadHistoryAsync clears the collection first, then ProcessNewItem turns each four-field line
 * into one item. The collection is created once in the constructor, so bound views keep the same
 * instance across reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ServiceHistoryProvider : IServiceHistoryProvider, IUniqueExtension
        
    {
        private readonly ObservableCollection<IHistoryItem> _historyItems;
        private readonly ISicsClient _sicsClient;
        public ObservableCollection<IHistoryItem> HistoryItems
        {
            get { return _historyItems; }
        }

        public ServiceHistoryProvider(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
            _historyItems = new ObservableCollection<IHistoryItem>();
        }

        public async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Clearing first means a repeated read replaces the list instead of appending
            // duplicates.
            _historyItems.Clear();

            await new ListReadCommand(_sicsClient, ProcessNewItem, "I85").ExecuteAsync(cancellationToken);
        }

        private void ProcessNewItem(IReadOnlyList<string> data)
        {
            // A line starting with "A" is skipped before the count check; this check indexes field
            // 0, so an empty line throws here.
            if (data[0] == "A")
                return;
            if (data.Count != 4)
                throw new ResponseParsingException();
            // Field 1 is the service date, field 2 the next service date and field 3 the
            // technician; every item gets the fixed name "Service".
            var item = new ServiceHistoryItem
            {
                Name = "Service",
                Timestamp = DateTimeHelper.ParseDate(data[1]),
                NextServiceDate = DateTimeHelper.ParseDate(data[2]),
                ServiceTechnicianName = data[3]
            };
            _historyItems.Add(item);
        }
    }
}
