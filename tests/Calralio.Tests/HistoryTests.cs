/*
 * Tests how a device's service history is read, grouped into visits, sorted and turned into
 * errors. Core() and Dsm() build interface fakes from name-keyed tables: a device with serial B123
 * belonging to customer C7, and a service whose event list and download result each test supplies.
 * RecordStore answers every read with the same record XML. DeviceHistoryProvider takes all three,
 * and DeviceHistoryActivity wraps it for the visit lists and the download call. The first test
 * also creates a real Records folder under the test AppData, because the provider is expected to
 * look there for downloaded files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using Xunit;

namespace PRIRONOR.Calralio.Tests
{
    public class HistoryTests
    {
        // Written indented, as the record processor writes records.
        private const string RecordXml = @"<Record>
  <Header>
    <Type>Door.Check</Type>
    <Task>Base:Results</Task>
    <Model>XS205</Model>
    <SerialNumber>B123</SerialNumber>
  </Header>
  <FormattedResult>
    <Parameter>
      <Key>Base:Model</Key>
      <Value>XS205</Value>
    </Parameter>
  </FormattedResult>
</Record>";

        /// <summary>
        /// Returns RecordXml for every file name, so each history item's details parse to the same
        /// header and parameter; GetBasePath gives null.
        /// </summary>
        private class RecordStore : IFileStore
        {
            public string ReadAllText(FileStorePartition partition, string fileName)
            {
                // Fails the test if the provider reads records from any other partition.
                Assert.Equal(FileStorePartition.Records, partition);
                return RecordXml;
            }

            public string GetBasePath(FileStorePartition partition) => null;
        }

        private static ICore Core()
        {
            // Only the named getters answer; any other member returns its type's default, so an
            // unlisted reference property reads as null.
            var customer = Fake<IDsmCustomer>.Create(new Dictionary<string, Func<object[], object>> { ["get_Id"] = a => "C7" });
            var device = Fake<IDsmDevice>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DsmCustomer"] = a => customer,
                ["get_SerialNumber"] = a => "B123",
            });
            var context = Fake<IContext>.Create(new Dictionary<string, Func<object[], object>> { ["get_DsmDevice"] = a => device });
            return Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_Context"] = a => context });
        }

        /// <summary>
        /// With no download function given, downloads complete with false; the refused-download
        /// test depends on that default.
        /// </summary>
        private static IArmService Dsm(Func<object[], object> getAllServiceEvents, Func<object[], object> download = null)
        {
            return Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetAllServiceEventsAsync"] = getAllServiceEvents,
                ["DownloadSpecificFileAsync"] = download ?? (a => Task.FromResult(false)),
            });
        }

        private static ServiceEvent Event(string name, int daysAgo, string file)
        {
            // The timestamp is counted back from now, so the day distances used by the sort
            // assertion (800, 40, 2) hold whenever the test runs.
            return new ServiceEvent { EventName = name, TimeStamp = DateTime.Now.AddDays(-daysAgo), File = "Records/" + file };
        }

        private static HistoryItemViewModel ViewModel(IHistoryItem item)
        {
            var viewModel = new HistoryItemViewModel();
            // Item is set through reflection, so the view model is filled without a public setter
            // being called.
            typeof(HistoryItemViewModel).GetProperty("Item").SetValue(viewModel, item);
            return viewModel;
        }

        [Fact]
        public async Task DeviceHistoryIsSplitIntoVisitsAndSorted()
        {
            // Only recent.xml is put on disk, so the item for recent.xml is expected to have
            // details and the one for month.xml is not.
            string records = Path.Combine(TestEnvironment.AppData, @"Synerex Alnolor\DSM\LARS III", "Records");
            Directory.CreateDirectory(records);
            File.WriteAllText(Path.Combine(records, "recent.xml"), "");
            // Makes "Base:" keys in the record translatable, so "Base:Results" is expected to come
            // back as Properties.Text.Results.
            LocalizationManager.RegisterResourceManager(Properties.Text.ResourceManager, "Base");
            string[] asked = null;
            var dsm = Dsm(a =>
            {
                // Captures the customer id and serial number the provider asks for.
                asked = new[] { (string)a[0], (string)a[1] };
                // Four events are returned, but only three history items are expected; the item
                // count excludes the "Visit" event, which is the only one not named LARS.
                return Task.FromResult(new[]
                {
                    Event("LARS", 800, "old.xml"), Event("LARS", 40, "month.xml"), Event("Visit", 1, "other.xml"), Event("LARS", 2, "recent.xml"),
                });
            });
            var activity = new DeviceHistoryActivity(new DeviceHistoryProvider(Core(), new RecordStore(), dsm));

            await activity.ActivateAsync();

            Assert.Equal(new[] { "C7", "B123" }, asked);
            Assert.Equal(3, activity.HistoryItems.Count);
            // The 2-day item is expected in this visit, the 40-day one in the last visit and the
            // 800-day one among earlier visits.
            var recent = (DeviceHistoryItem)activity.ThisVisitItems.Single();
            Assert.Equal(Properties.Text.Results, recent.Name);
            Assert.Equal(new[] { "XS205", "B123" }, new[] { recent.Model, recent.SerialNumber });
            Assert.Equal(Properties.Text.Model, recent.FormattedResult.Items.OfType<Parameter>().Single().Key);
            Assert.False(recent.HasNoDetails);
            Assert.True(((DeviceHistoryItem)activity.LastVisitItems.Single()).HasNoDetails);
            Assert.Single(activity.EarlierVisitItems);

            // Items are wrapped in view models because Sorter compares them by property name.
            var list = new ArrayList(activity.HistoryItems.Select(ViewModel).ToList());
            list.Sort(new Sorter { SortedProperty = "Timestamp", SortDirection = Sorter.Direction.Ascending });
            // Ascending by timestamp puts the oldest first: 800, then 40, then 2 days ago.
            // Rounding absorbs the time that passes while the test runs.
            Assert.Equal(new[] { 800, 40, 2 }, list.Cast<HistoryItemViewModel>().Select(v => (int)Math.Round((DateTime.Now - v.Item.Timestamp).TotalDays)));
            list.Sort(new Sorter { SortedProperty = "Name", SortDirection = Sorter.Direction.Descending });
            Assert.Equal(Properties.Text.Results, ((HistoryItemViewModel)list[0]).Item.Name);
        }

        [Fact]
        public async Task UnreachableServiceManagerAndMissingConnectionAreReported()
        {
            // An endpoint failure from the service call is expected to surface as
            // DsmNoServiceException.
            var unreachable = new DeviceHistoryProvider(Core(), new RecordStore(), Dsm(a => throw new EndpointNotFoundException()));
            await Assert.ThrowsAsync<DsmNoServiceException>(() => unreachable.ReadHistoryAsync(CancellationToken.None));

            var noConnection = new DeviceHistoryProvider(Core(), new RecordStore(), Dsm(a => throw new ConnectorException()));
            // A ConnectorException is expected to reach the activity's caller as
            // ConnectionRequiredException.
            await Assert.ThrowsAsync<ConnectionRequiredException>(() => new DeviceHistoryActivity(noConnection).ActivateAsync());

            // An empty member table makes Context return null, so no device can be found; reading
            // is then expected to fail with InvalidOperationException.
            var noDevice = new DeviceHistoryProvider(Fake<ICore>.Create(new Dictionary<string, Func<object[], object>>()), new RecordStore(), Dsm(a => null));
            await Assert.ThrowsAsync<InvalidOperationException>(() => noDevice.ReadHistoryAsync(CancellationToken.None));
        }

        [Fact]
        public async Task RefusedDownloadAndUnknownSortPropertyFail()
        {
            var provider = new DeviceHistoryProvider(Core(), new RecordStore(), Dsm(a => Task.FromResult(new[] { Event("LARS", 1, "a.xml") })));
            await provider.ReadHistoryAsync(CancellationToken.None);
            var item = (DeviceHistoryItem)provider.HistoryItems.Single();

            // The default download result is false, and a refused download is expected to throw
            // without leaving the item flagged as downloading.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new DeviceHistoryActivity(provider).Download(item));
            Assert.False(item.IsDownloading);

            var list = new ArrayList { ViewModel(item), ViewModel(item) };
            // Two entries make Sort actually call the comparer; "Colour" names no sortable
            // property, and the comparison is expected to throw.
            Assert.Throws<InvalidOperationException>(() => list.Sort(new Sorter { SortedProperty = "Colour" }));
        }
    }
}
