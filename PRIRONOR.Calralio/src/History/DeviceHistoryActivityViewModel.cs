/*
 * Backs the device history screen by wrapping the activity's this-visit, last-visit and earlier
 * item collections each in a list model, and by offering a per-row command that downloads a report
 * through the activity. Export gathers items from the three lists in that order, taking either all
 * of them or only the selected ones. ExportItem turns each item into rows of string cells, and the
 * rows are joined with separators, written on a worker thread through ExportWorker, and the
 * resulting file is opened. A download timeout reaches the view through NotificationRequest; other
 * download failures are swallowed, and export failures are logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.History
{
    public class DeviceHistoryActivityViewModel : HistoryActivityViewModel
    {
        /// <summary>
        /// Kept typed as the device activity so Download can call its device-specific Download
        /// method.
        /// </summary>
        private readonly DeviceHistoryActivity _activity;

        /// <summary>
        /// Raised only on a download timeout; raising it has a visible effect only if the view has
        /// a trigger bound to it.
        /// </summary>
        public InteractionRequest<INotification> NotificationRequest { get; }

        public DeviceHistoryActivityViewModel(DeviceHistoryActivity activity) : base(activity)
        {
            _activity = activity;
           
            // Export later reads these three lists' Items in this same order, so the exported file
            // lists this visit first, then last visit, then earlier.
            ThisVisit = new ListViewModel(activity.ThisVisitItems);
            LastVisit = new ListViewModel(activity.LastVisitItems);
            Earlier = new ListViewModel(activity.EarlierVisitItems);

            // Only the current-visit list starts with Show set; the other two keep whatever
            // ListViewModel gives them by default.
            ThisVisit.Show = true;

            // The command parameter is the row's view model; Download unwraps its Item.
            DownloadCommand = new DelegateCommand<HistoryItemViewModel>(Download);

            NotificationRequest = new InteractionRequest<INotification>();
        }

        public DelegateCommand<HistoryItemViewModel> DownloadCommand { get; }
        public ListViewModel ThisVisit { get; }
        public ListViewModel LastVisit { get; }
        public ListViewModel Earlier { get; }

        /// <summary>
        /// Downloads the test report file of a device activity.
        /// </summary>
        /// <param name="historyItem">History item to download.</param>
        [SuppressMessage("Microsoft.DokuCop.CodeProject", "D4103Async", Justification = "Async void used for action command."), SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catching exception to log it.")]
        private async void Download(HistoryItemViewModel historyItem)
        {
            // Download is async void because it backs a command, so an exception escaping here
            // would surface on the synchronization context instead of being observed; every path
            // therefore ends in a catch.
            try
            {
                // The cast requires the row to wrap a DeviceHistoryItem; any other item type
                // throws InvalidCastException, which the last catch swallows.
                await _activity.Download((DeviceHistoryItem)historyItem.Item);
            }
            catch (TimeoutException)
            {
                // A timeout is the only failure the user is told about, shown as a one-button
                // notification built from localized texts.
                Confirmation confirmation = new Confirmation(Confirmation.ConfirmationMode.Notification)
                {
                    Title = PRIRONOR.Calralio.Properties.Text.DsmErrorTitle,
                    Content = PRIRONOR.Calralio.Properties.Text.DsmDownloadTimeoutMessage,
                    AcceptLabel = PRIRONOR.Calralio.Properties.Text.Ok
                };

                // A failure inside the view's handling of the notification is ignored so that it
                // cannot escape the async void method.
                try
                {
                    NotificationRequest.Raise(confirmation);
                }
                catch (Exception)
                {
                    // Ignore ...
                }
            }
            catch (Exception)
            {
                // Ignore.
            }
        }
        
        /// <summary>
        /// Produces the rows for one device history item: a header block, then rows for each record
        /// of its formatted result, then a trailing empty row. Each string array is one row and
        /// each element is one cell; an empty array is a blank row. Reading Model, SerialNumber,
        /// Activity and FormattedResult may trigger the item's lazy ReadDetails, so this can hit
        /// the file store. The date cell is formatted with the current culture, so regional
        /// settings change its text.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            DeviceHistoryItem httItem = item as DeviceHistoryItem;

            // Only DeviceHistoryItem is supported; any other IHistoryItem, or null, ends in
            // ArgumentException.
            if (httItem == null)
            {
                throw new ArgumentException("item");
            }

            // Export main header
            List<string[]> rows = new List<string[]>
            {
                new string[] { httItem.Activity },
                new string[0],  // do not use String.Empty -> for xml serialization element must be written
                new string[] { Properties.Text.Model, httItem.Model },
                new string[] { Properties.Text.SerialNumber, httItem.SerialNumber },
                new string[] { Properties.Text.Activity, httItem.Activity },
                new string[] { Properties.Text.Date, httItem.Timestamp.ToString(System.Globalization.CultureInfo.CurrentCulture) },
            };

            // With no formatted result (no details, or reading them failed), the item ends after
            // the six header rows and one blank row, seven rows in all.
            if (httItem.FormattedResult == null)
            {
                rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
                return rows;
            }

            // Records are dispatched by runtime type through one long if/else chain, and a record
            // matching none of the tested classes adds no row. Titles are framed by blank rows and
            // parameters become key/value rows. Table headers and rows add their Keys or Values
            // array itself as the row.
            foreach (object record in httItem.FormattedResult.Items)
            {
                if (record is PRIRONOR.Calralio.Record.Title)
                {
                    // The six header rows are already in the list here, so this test always passes
                    // and every title ends up between two blank rows.
                    if (rows.Count > 0)
                    {
                        rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
                    }

                    Title title = (Title)record;
                    rows.Add(new string[] { title.Key });
                    rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
                }
                else if (record is PRIRONOR.Calralio.Record.TitleWithValue)
                {
                    if (rows.Count > 0)
                    {
                        rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
                    }

                    TitleWithValue titleWithValue = (TitleWithValue)record;
                    // Key and value share one row, framed by blank rows like a plain title.
                    rows.Add(new string[] { titleWithValue.Key, titleWithValue.Value });
                    rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
                }
                else if (record is PRIRONOR.Calralio.Record.Parameter)
                {
                    Parameter parameter = (Parameter)record;
                    rows.Add(new string[] { parameter.Key, parameter.Value });
                }
                else if (record is PRIRONOR.Calralio.Record.Parameter2)
                {
                    Parameter2 parameter = (Parameter2)record;
                    rows.Add(new string[] { parameter.Key, parameter.Value });
                }
                else if (record is ParameterWithFixedWidth)
                {
                    ParameterWithFixedWidth parameter = (ParameterWithFixedWidth)record;
                    rows.Add(new string[] { parameter.Key, parameter.Value });
                }
                else if (record is PRIRONOR.Calralio.Record.ChecklistParameter)
                {
                    ChecklistParameter checklistParameter = (ChecklistParameter)record;
                    rows.Add(new string[] { checklistParameter.Key, checklistParameter.Value });
                }
                else if (record is PRIRONOR.Calralio.Record.ChecklistSingleColumnParameter)
                {
                    ChecklistSingleColumnParameter checklistSingleColumnParameter = (ChecklistSingleColumnParameter)record;
                    // Single-column checklist entries export only their key, one cell wide.
                    rows.Add(new string[] { checklistSingleColumnParameter.Key });
                }
                else if (record is PRIRONOR.Calralio.Record.ChecklistWithAdditionalTextParameter)
                {
                    ChecklistWithAdditionalTextParameter c = (ChecklistWithAdditionalTextParameter)record;
                    // Three cells: the key, the additional key text, then the value.
                    rows.Add(new string[] { c.Key, c.KeyAdditional, c.Value });
                }
                else if (record is PRIRONOR.Calralio.Record.TableHeader)
                {
                    TableHeader tableHeader = (TableHeader)record;
                    rows.Add(tableHeader.Keys);
                }
                else
                {
                    // From here the chain nests: each header type sits in an if/else pair, while
                    // the matching row type is tested by a separate if before the next pair. A
                    // TableRow, for instance, is added here and then still tested against the
                    // later types, adding nothing more unless the record is also an instance of
                    // one of them.
                    if (record is PRIRONOR.Calralio.Record.TableRow)
                    {
                        TableRow tableRow = (TableRow)record;
                        rows.Add(tableRow.Values);
                    }

                    if (record is PRIRONOR.Calralio.Record.TableHeader2)
                    {
                        TableHeader2 tableHeader = (TableHeader2)record;
                        rows.Add(tableHeader.Keys);
                    }
                    else
                    {
                        if (record is PRIRONOR.Calralio.Record.TableRow2)
                        {
                            TableRow2 tableRow = (TableRow2)record;
                            rows.Add(tableRow.Values);
                        }

                        if (record is PRIRONOR.Calralio.Record.TableHeader3)
                        {
                            TableHeader3 tableHeader = (TableHeader3)record;
                            rows.Add(tableHeader.Keys);
                        }
                        else
                        {
                            if (record is PRIRONOR.Calralio.Record.TableRow3)
                            {
                                TableRow3 tableRow = (TableRow3)record;
                                rows.Add(tableRow.Values);
                            }

                            if (record is PRIRONOR.Calralio.Record.TableHeaderFixedEqualWidthBigText)
                            {
                                TableHeaderFixedEqualWidthBigText tableHeader = (TableHeaderFixedEqualWidthBigText)record;
                                rows.Add(tableHeader.Keys);
                            }
                            else if (record is PRIRONOR.Calralio.Record.TableHeaderFixedEqualWidth)
                            {
                                TableHeaderFixedEqualWidth tableHeader = (TableHeaderFixedEqualWidth)record;
                                rows.Add(tableHeader.Keys);
                            }
                            else
                            {
                                if (record is PRIRONOR.Calralio.Record.TableRowFixedEqualWidth)
                                {
                                    TableRowFixedEqualWidth tableRow = (TableRowFixedEqualWidth)record;
                                    rows.Add(tableRow.Values);
                                }

                                if (record is PRIRONOR.Calralio.Record.TableHeaderRptAba)
                                {
                                    TableHeaderRptAba tableHeader = (TableHeaderRptAba)record;
                                    rows.Add(tableHeader.Keys);
                                }
                                else
                                {
                                    if (record is PRIRONOR.Calralio.Record.TableRowRptAba)
                                    {
                                        TableRowRptAba tableRow = (TableRowRptAba)record;
                                        rows.Add(tableRow.Values);
                                    }

                                    if (record is PRIRONOR.Calralio.Record.TableHeaderRptAbaComb)
                                    {
                                        TableHeaderRptAbaComb tableHeader = (TableHeaderRptAbaComb)record;
                                        rows.Add(tableHeader.Keys);
                                    }
                                    else
                                    {
                                        if (record is PRIRONOR.Calralio.Record.TableRowRptAbaComb)
                                        {
                                            TableRowRptAbaComb tableRow = (TableRowRptAbaComb)record;
                                            rows.Add(tableRow.Values);
                                        }

                                        // The weighing settings header and row are tested by plain
                                        // ifs, so records matching them still go through the
                                        // McLinDiff and LinDiff tests below.
                                        if (record is PRIRONOR.Calralio.Record.TableHeaderWeighingSettingsReport)
                                        {
                                            TableHeaderWeighingSettingsReport tableHeader = (TableHeaderWeighingSettingsReport)record;
                                            rows.Add(tableHeader.Keys);
                                        }

                                        if (record is PRIRONOR.Calralio.Record.TableRowWeighingSettingsReport)
                                        {
                                            TableRowWeighingSettingsReport tableRow = (TableRowWeighingSettingsReport)record;
                                            rows.Add(tableRow.Values);
                                        }

                                        // McLinDiff is the multi-channel version for LinDiff
                                        if (record is PRIRONOR.Calralio.Record.TableHeaderMcLinDiff)
                                        {
                                            TableHeaderMcLinDiff tableHeader = (TableHeaderMcLinDiff)record;
                                            rows.Add(tableHeader.Keys);
                                        }
                                        else
                                        {
                                            if (record is PRIRONOR.Calralio.Record.TableRowMcLinDiff)
                                            {
                                                TableRowMcLinDiff tableRow = (TableRowMcLinDiff)record;
                                                rows.Add(tableRow.Values);
                                            }

                                            // The LinDiff header and row are the last types tried;
                                            // a record that is none of the tested types falls
                                            // through without adding a row.
                                            if (record is PRIRONOR.Calralio.Record.TableHeaderLinDiff)
                                            {
                                                TableHeaderLinDiff tableHeader = (TableHeaderLinDiff)record;
                                                rows.Add(tableHeader.Keys);
                                            }
                                            else if (record is PRIRONOR.Calralio.Record.TableRowLinDiff)
                                            {
                                                TableRowLinDiff tableRow = (TableRowLinDiff)record;
                                                rows.Add(tableRow.Values);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every item with a formatted result ends with a blank row, so items placed one after
            // another in an export are separated by at least one empty line.
            rows.Add(new string[0]); // do not use String.Empty -> for xml serialization element must be written
            return rows;
        }

        /// <summary>
        /// Overrides the base export; all chooses between every listed item and only the selected
        /// ones. Being async void, it logs every exception instead of letting it escape.
        /// </summary>
        [SuppressMessage("Microsoft.DokuCop.CodeProject", "D4103Async", Justification = "Async void used for action command.")]
        protected override async void Export(bool all)
        {
            try
            {
                // Get the items that need to be exported.
                List<IHistoryItem> items = new List<IHistoryItem>();
                // Items are collected in display-list order: this visit, last visit, earlier.
                AddFilteredItems(items, this.ThisVisit.Items, all);
                AddFilteredItems(items, this.LastVisit.Items, all);
                AddFilteredItems(items, this.Earlier.Items, all);

                // If the result is at least one history item, open a save file dialog, otherwise
                // there is no point in asking the user to save.
                int itemCount = items.Count;
                if (itemCount > 0)
                {
                    // For each item, get a string array containing all the data of the item and
                    // add it to the rows list.
                    List<string[]> rows = new List<string[]>();

                    foreach (IHistoryItem item in items)
                    {
                        // ToArray materializes the rows once so their count can be tested below.
                        string[][] itemRows = ExportItem(item).ToArray();
                        rows.AddRange(itemRows);

                        // If no details are available, write a text in the file.
                        if (((DeviceHistoryItem)item).HasNoDetails)
                        {
                            // This notice follows the blank row that ends the item's own rows.
                            // HasNoDetails is false while a download is running, so no notice is
                            // written for an item that is still downloading.
                            rows.Add(new string[] { Properties.Text.ExportDataNotAvailable });
                        }

                        // If more than one row was generated, add an extra line as splitter.
                        if (itemRows.Length > 1 && item != items.Last())
                        {
                            // Interface references compare by identity, so no separator follows
                            // the final item. ExportItem returns at least seven rows for a device
                            // item, so the length test never holds the separator back.
                            rows.Add(new string[] { "-------------------------" });
                            rows.Add(new string[0]);
                        }
                    }

                    // ExportWorker runs on a thread-pool thread so writing the file does not block
                    // the UI thread; the path of the returned FileInfo is then used to open the
                    // file.
                    FileInfo savedName = await Task.Run(() => ExportWorker(rows));
                    // Process.Start with a file path asks the shell to open it with the program
                    // associated with its extension.
                    Process.Start(savedName.ToString());
                }
            }
            catch(Exception ex)
            {
                // Any failure, such as a wrong item type, a write error or a failed launch, is
                // logged and the export ends without a message to the user.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Appends the DeviceHistoryItem behind each selected row view model, or behind every row
        /// when isExportAll is set. A null source adds nothing. An element that is not a
        /// HistoryItemViewModel, or whose Item is not a DeviceHistoryItem, throws
        /// InvalidCastException, which Export logs.
        /// </summary>
        private static void AddFilteredItems(ICollection<IHistoryItem> filteredItems, System.Collections.IEnumerable sourceItems, bool isExportAll)
        {
            if (sourceItems == null)
            {
                return;
            }

            foreach (object item in sourceItems)
            {
                HistoryItemViewModel viewModelItem = (HistoryItemViewModel)item;
                if (isExportAll || viewModelItem.IsSelected)
                {
                    filteredItems.Add((DeviceHistoryItem)(((HistoryItemViewModel)item).Item));
                }
            }
        }
    }
}
