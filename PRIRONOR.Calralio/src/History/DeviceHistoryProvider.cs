/*
 * Builds the device history list from the service events fetched for the connected device, and
 * downloads missing record files on demand. ReadHistoryAsync refills the HistoryItems collection
 * with one item per event named LARS. Each item is marked as having details when its record file
 * is already in the local records folder, and those details are read at once. DownloadDetails asks
 * the service to transfer an item's record file, then polls that folder until the file appears,
 * updating the item's IsDownloading and HasDetails flags along the way.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.History
{
    public class DeviceHistoryProvider : IDeviceHistoryProvider, IHistoryProvider, IUniqueExtension
    {
        private readonly ObservableCollection<IHistoryItem> _historyItems;
        private readonly ICore _core;
        private readonly IFileStore _fileStore;
        private readonly IArmService _armService;
        /// <summary>
        /// Root of the locally stored files under the roaming application data folder; record files
        /// are looked for in its Records subfolder.
        /// </summary>
        private readonly string _dsmPath;
        private readonly string _recordsDirectory;

        public ObservableCollection<IHistoryItem> HistoryItems
        {
            get { return _historyItems; }
        }

        public DeviceHistoryProvider(ICore core, IFileStore fileStore, IArmService armService)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            if (fileStore == null)
            {
                throw new ArgumentNullException("fileStore");
            }

            if (armService == null)
            {
                throw new ArgumentNullException("armService");
            }

            _dsmPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\LARS III");
            _recordsDirectory = "Records";
            _core = core;
            _fileStore = fileStore;
            _armService = armService;
            _historyItems = new ObservableCollection<IHistoryItem>();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Parameter null-checked in constructor."), SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", MessageId = "PRIRONOR.Calralio.DSM.DsmNoServiceException", Justification = "DsmNoServiceException is actually thrown.")]
        public async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Requires an active context with a device; that device's customer id and serial
            // number select the events.
            if (_core.Context == null || _core.Context.DsmDevice == null)
            {
                throw new InvalidOperationException();
            }

            // Cleared before the request, so a failed fetch leaves the list empty rather than
            // stale.
            _historyItems.Clear();

            try
            {
                ServiceEvent[] serviceEvents = await _armService.GetAllServiceEventsAsync(_core.Context.DsmDevice.DsmCustomer.Id,
                    _core.Context.DsmDevice.SerialNumber);

                // Events are walked in reverse of the order the service returned them, and items
                // are added to the collection in that reversed order.
                foreach (ServiceEvent serviceEvent in Enumerable.Reverse(serviceEvents))
                {
                    // Only events named exactly LARS become history items; all others are skipped.
                    if (serviceEvent.EventName == "LARS")
                    {
                        DeviceHistoryItem historyItem = new DeviceHistoryItem(_core, _fileStore)
                        {
                            Name = serviceEvent.EventName,
                            Timestamp = serviceEvent.TimeStamp,
                            HasDetails = HasDetails(serviceEvent),
                            ServiceEvent = serviceEvent
                        };

                        // Details are read eagerly here, so Name and the other header fields are
                        // filled before the item is added; for items without a local file this
                        // returns at once.
                        historyItem.ReadDetails();

                        _historyItems.Add(historyItem);
                    }
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // Only an unreachable endpoint is translated into DsmNoServiceException; other
                // exceptions pass through unchanged.
                throw new DsmNoServiceException(ex);
            }
        }

        public bool HasDetails(DeviceHistoryItem item)
        {
            return HasDetails(item.ServiceEvent);
        }

        /// <summary>
        /// Uses only the file-name part of ServiceEvent.File and looks it up directly in the local
        /// records folder; for example, a File of Records\a.xml is checked as the data folder's
        /// Records\a.xml. A missing folder or a null name yields false.
        /// </summary>
        private bool HasDetails(ServiceEvent serviceEvent)
        {
            if (!Directory.Exists(Path.Combine(_dsmPath, _recordsDirectory)))
            {
                return false;
            }

            string fileName = Path.GetFileName(serviceEvent.File);
            return fileName != null && File.Exists(Path.Combine(_dsmPath, _recordsDirectory, fileName));
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Parameter null-checked in constructor."), SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", MessageId = "PRIRONOR.Calralio.DSM.DsmNoServiceException", Justification = "DsmNoServiceException is actually thrown.")]
        public async Task DownloadDetails(DeviceHistoryItem item)
        {
            // The item is marked as downloading before the name check, so a null file name clears
            // the flag before throwing.
            item.IsDownloading = true;
            string fileName = Path.GetFileName(item.ServiceEvent.File);

            if (fileName == null)
            {
                item.IsDownloading = false;
                throw new ArgumentNullException();
            }

            try
            {
                // The same relative path under Records is passed as both source and target of the
                // transfer; a false result is turned into InvalidOperationException.
                bool resultOk = await _armService.DownloadSpecificFileAsync(ServiceTools.MasterTaskSwitch, Path.Combine(_recordsDirectory, fileName), Path.Combine(_recordsDirectory, fileName));
                     
                if (!resultOk)
                {
                    item.IsDownloading = false;
                    throw new InvalidOperationException();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                item.IsDownloading = false;
                throw new DsmNoServiceException(ex);
            }

            // The file may appear only after the call returns, so its local appearance is polled.
            string downloadedFile = Path.Combine(_dsmPath, _recordsDirectory, fileName);
            int timeoutCounter = 0;
            while (!File.Exists(downloadedFile))
            {
                // Post-increment makes this test pass on the 122nd check, after 121 waits of 500
                // ms, about 60.5 seconds. The item is then marked as having no details and
                // TimeoutException is thrown, the exception the history view model reports to the
                // user.
                if (timeoutCounter++ > 120)
                {
                    item.IsDownloading = false;
                    item.HasDetails = false;
                    throw new TimeoutException();
                }

                await Task.Delay(500);
            }

            // Success only sets the flags; _detailsRead is still false, so the details are read on
            // the next getter access.
            item.IsDownloading = false;
            item.HasDetails = true;
        }
    }
}
