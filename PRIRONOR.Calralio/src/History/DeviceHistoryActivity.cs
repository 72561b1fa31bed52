using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.History
{
    /// <summary>
    /// The device's service history, read from the service manager on activation and split by age
    /// into the visits of the last seven days, those up to one year back and the older ones.
    /// </summary>
    public class DeviceHistoryActivity : HistoryActivity
    {
        private readonly IDeviceHistoryProvider _deviceHistoryProvider;

        public DeviceHistoryActivity(IDeviceHistoryProvider historyProvider)
            : base(historyProvider)
        {
            _deviceHistoryProvider = historyProvider;
        }

        public override string Name => Text.DeviceHistoryTitle;

        public ObservableCollection<IHistoryItem> ThisVisitItems { get; } = new ObservableCollection<IHistoryItem>();

        public ObservableCollection<IHistoryItem> LastVisitItems { get; } = new ObservableCollection<IHistoryItem>();

        public ObservableCollection<IHistoryItem> EarlierVisitItems { get; } = new ObservableCollection<IHistoryItem>();

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            ThisVisitItems.Clear();
            LastVisitItems.Clear();
            EarlierVisitItems.Clear();

            DateTime now = DateTime.Now;
            foreach (IHistoryItem item in HistoryItems)
            {
                if (item.Timestamp >= now.AddDays(-7))
                {
                    ThisVisitItems.Add(item);
                }
                else if (item.Timestamp >= now.AddYears(-1))
                {
                    LastVisitItems.Add(item);
                }
                else
                {
                    EarlierVisitItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Downloads the report of one item, so its details can be shown.
        /// </summary>
        public Task Download(DeviceHistoryItem item)
        {
            return _deviceHistoryProvider.DownloadDetails(item);
        }
    }
}
