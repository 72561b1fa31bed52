/*
 * Lists per-device operating statistics read from the instrument, lets the user mark entries,
 * resets the marked ones and records the outcome. Activation and each reset rebuild
 * PxDeviceStatistics through UpdateContentAsync, which subscribes to every entry's change events;
 * OnDeactivate and ResetStatisticAsync detach them again. ActResetPxStatisticsState drives the
 * flow: it starts at WaitStatisticSelectionState, holds ResetState while resetting, ends at
 * ResetDoneState, and drops back to waiting when an entry changes afterwards. Proceed then
 * finishes the activity, writing a record only after a completed reset, and writes a
 * customer-report section in every state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics
{
    public class ResetPxStatisticsActivity : BaseActivity
    {
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// UpdateContentAsync rebuilds this collection in place with Clear and Add, so the instance
        /// the view is bound to stays the same across refreshes.
        /// </summary>
        private ObservableCollection<DrabeBexPxDeviceStatistic> pxDeviceStatistics = new ObservableCollection<DrabeBexPxDeviceStatistic>();
        public ObservableCollection<DrabeBexPxDeviceStatistic> PxDeviceStatistics
        {
            get { return pxDeviceStatistics; }
            set
            {
                pxDeviceStatistics = value;
                RaisePropertyChanged("PxDeviceStatistics");
            }
        }

        public bool AllSelected
        {
            // Reads true as soon as one entry is marked, not only when every entry is; an empty
            // list reads false.
            get { return PxDeviceStatistics.Any(o => o.Clear); }
            set
            {
                // Setting it marks or unmarks every entry, and each change also fires that entry's
                // own notification, which reaches PxDeviceStatisticOnPropertyChanged while the
                // entry is subscribed.
                foreach (DrabeBexPxDeviceStatistic pxDeviceStatistic in PxDeviceStatistics)
                {
                    pxDeviceStatistic.Clear = value;
                    RaisePropertyChanged("Clear");
                }
                RaisePropertyChanged("AllSelected");
            }
        }

        /// <summary>
        /// Any item here makes CreateCustomerReportEntry report Error, whatever the state.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        private ResetPxStatisticsState _actActResetPxStatisticsState;

        public ResetPxStatisticsState ActResetPxStatisticsState
        {
            get { return _actActResetPxStatisticsState; }
            set
            {
                _actActResetPxStatisticsState = value;
                RaisePropertyChanged("ActResetPxStatisticsState");
            }
        }

        private IRecordService _recordService;

        private DrabeBexPxDeviceStatistic statisticEntryToReset;

        public DrabeBexPxDeviceStatistic StatisticEntryToReset
        {
            get { return statisticEntryToReset; }
            set
            {
                statisticEntryToReset = value;
                RaisePropertyChanged("StatisticEntryToReset");
            }
        }

        public override string Name => DrabeBexText.ResetStatisticsTitle;

        public ResetPxStatisticsActivity(IDrabeBexCommunication drabeBexCommunication, ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService) : base()
        {
            _drabeBexCommunication = drabeBexCommunication;
            _customerReportFileHandler = customerReportFileHandler;
            _recordService = recordService;

            // Starting in the selection state means a Proceed before any reset completes the
            // activity without writing a record.
            ActResetPxStatisticsState = ResetPxStatisticsState.WaitStatisticSelectionState;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await UpdateContentAsync();
        }

        public async Task Proceed()
        {
            // ResetState has no case here, so a Proceed while a reset runs neither completes nor
            // records, but still writes the report section below.
            switch (ActResetPxStatisticsState)
            {
                case ResetPxStatisticsState.WaitStatisticSelectionState:
                case ResetPxStatisticsState.ResetErrorState:
                    RaiseCompleted();
                    await Task.FromResult(0);
                    break;
                case ResetPxStatisticsState.ResetDoneState:
                    // Only a finished reset produces a record, built from the refreshed values now
                    // in PxDeviceStatistics.
                    CreateRecord();
                    RaiseCompleted();
                    break;
            }
            // Runs after the switch in every state, and Result is derived from the state at this
            // moment.
            CreateCustomerReportEntry();

        }

        protected override void OnDeactivate()
        {
            // Detaches the handlers added by UpdateContentAsync, so later Clear changes on these
            // entries no longer reach this activity.
            foreach (DrabeBexPxDeviceStatistic pxDeviceStatistic in PxDeviceStatistics)
            {
                pxDeviceStatistic.PropertyChanged -= PxDeviceStatisticOnPropertyChanged;
            }
            base.OnDeactivate();
        }

        public async Task ResetStatisticAsync()
        {
            // Leaving ResetDoneState first means the entry handler cannot flip the state while
            // entries change during the reset, because it only reacts to ResetDoneState.
            ActResetPxStatisticsState = ResetPxStatisticsState.ResetState;
            await Task.Delay(500);
            foreach (DrabeBexPxDeviceStatistic pxDeviceStatistic in PxDeviceStatistics)
            {
                // Each entry is detached before UpdateContentAsync discards it, so the AllSelected
                // = false there raises no handler callbacks for old entries.
                pxDeviceStatistic.PropertyChanged -= PxDeviceStatisticOnPropertyChanged;

                if (pxDeviceStatistic.Clear)
                {
                    // Makes one device call per marked entry, in list order, identified by its
                    // DeviceId. A failing call throws out of the method with the state left at
                    // ResetState.
                    await _drabeBexCommunication.ResetDeviceStats_PX(CancellationTokenSource.Token, pxDeviceStatistic.DeviceId);
                }
            }
            // Re-reads every counter so the table and a later record show post-reset values, and
            // every entry afterwards is new and unmarked.
            await UpdateContentAsync();

            ActResetPxStatisticsState = ResetPxStatisticsState.ResetDoneState;
        }

        private async Task UpdateContentAsync()
        {
            // Unmarks the entries that are about to be discarded, so AllSelected and
            // HasUnsavedData read false before the list is rebuilt.
            AllSelected = false;

            // All counters and pump and valve statistics are read before Clear, so a failing read
            // leaves the previous list untouched.
            int NrOfArmCycles = await _drabeBexCommunication.GetNrOfArmCycles(CancellationTokenSource.Token);
            int NrOfLiftCycles = await _drabeBexCommunication.GetNrOfLiftCycles(CancellationTokenSource.Token);
            int NrOfRackMovements = await _drabeBexCommunication.GetNrOfRackMovements(CancellationTokenSource.Token);
            jalraRio.DrabeBexPXStats pxStats = await _drabeBexCommunication.GetPxStatistics(CancellationTokenSource.Token);

            PxDeviceStatistics.Clear();

            // The lift row appears only if tower A is present and shows the lift cycle count; like
            // the arm and rack rows it has no hour value and shows a dash.
            bool isLiftAvailable = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerA);
            if (isLiftAvailable)
            {
                PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic()
                {
                    DeviceName = DrabeBexText.Lift,
                    OperatingCycles = NrOfLiftCycles.ToString(),
                    OperatingHours = "-",
                    Clear = false,
                    DeviceId = jalraRio.EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA
                });
            }
            bool isArmAvailable = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerA);
            if (isArmAvailable)
            {
                PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic()
                {
                    DeviceName = DrabeBexText.Arm,
                    OperatingCycles = NrOfArmCycles.ToString(),
                    OperatingHours = "-",
                    Clear = false,
                    DeviceId = jalraRio.EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA
                });
            }
            // The rack row omits Clear in its initializer, but the bool default is false, the same
            // as the other rows.
            bool isRackDriverAvailable = await _drabeBexCommunication.IsRackDriveAvailable(CancellationTokenSource.Token);
            if (isRackDriverAvailable)
            {
                PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic()
                {
                    DeviceName = DrabeBexText.Rack,
                    OperatingCycles = NrOfRackMovements.ToString(),
                    OperatingHours = "-",
                    DeviceId = jalraRio.EDrabeBexErrorSource.eDrabeBexErrorSource_Rack
                });
            }

            // Adds one row per pump in the device's pump statistics, named from the key's
            // description and mapped to an error source for resetting.
            foreach (KeyValuePair<jalraRio.EDrabeBexPXPump, jalraRio.DrabeBexPXPumpStats> pxPumpStat in pxStats.pxPumpStats)
            {
                // pumpOperatingTime is divided by 3600 for display, so for example 7200 shows as
                // 2.
                PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic()
                {
                    DeviceName = pxPumpStat.Key.GetDescription(),
                    OperatingCycles = pxPumpStat.Value.nrOfPumpStarts.ToString(),
                    OperatingHours = (pxPumpStat.Value.pumpOperatingTime / 3600).ToString(),
                    Clear = false,
                    DeviceId = DrabeBexError.getDrabeBexErrorSource(pxPumpStat.Key)
                });
            }

            // Valves report only a count, so their hours show a dash.
            foreach (KeyValuePair<jalraRio.EDrabeBexPXValve, int> pxValveStat in pxStats.pxValveStats)
            {
                PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic()
                {
                    DeviceName = pxValveStat.Key.GetDescription(),
                    OperatingCycles = pxValveStat.Value.ToString(),
                    OperatingHours = "-",
                    Clear = false,
                    DeviceId = DrabeBexError.getDrabeBexErrorSource(pxValveStat.Key)
                });
            }

            // Subscribing only after every row is added means the initializer assignments above
            // raise no callbacks here.
            foreach (DrabeBexPxDeviceStatistic pxDeviceStatistic in PxDeviceStatistics)
            {
                pxDeviceStatistic.PropertyChanged += PxDeviceStatisticOnPropertyChanged;
            }
        }

        /// <summary>
        /// Any change on an entry after a finished reset returns the activity to the selection
        /// state, so a new selection starts another cycle. The collection notification is then
        /// re-raised so views bound to PxDeviceStatistics refresh.
        /// </summary>
        private void PxDeviceStatisticOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ActResetPxStatisticsState == ResetPxStatisticsState.ResetDoneState)
            {
                ActResetPxStatisticsState = ResetPxStatisticsState.WaitStatisticSelectionState;
            }
            RaisePropertyChanged("PxDeviceStatistics");
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Counts as unsaved while at least one entry is marked but not yet reset.
                return PxDeviceStatistics.Any(o => o.Clear);
            }
        }

        private void CreateRecord()
        {
            try
            {
                // The record is keyed by this class's full type name.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

                FormattedResult tabSeparated = new FormattedResult();

                tabSeparated.AppendTitle(new Title { Key = "Base:Results" });

                // A failure while building the table is swallowed, so the part with its title is
                // still appended.
                try
                {
                    tabSeparated.AppendTableHeader(new TableHeaderFixedEqualWidth
                    {
                        Keys = new string[] { "DrabeBex:DeviceName", "DrabeBex:OperatingCycles", "DrabeBex:OperatingHours" },
                    });

                    foreach (var pxDeviceStatistic in PxDeviceStatistics)
                    {
                        tabSeparated.AppendTableRow(new TableRowFixedEqualWidth
                        {
                            Values = new string[] { pxDeviceStatistic.DeviceName, pxDeviceStatistic.OperatingCycles, pxDeviceStatistic.OperatingHours }
                        });
                    }
                }
                catch (Exception ) { }

                _recordService.AppendPart(tabSeparated);
            }
            catch{ }

            // Sits outside both try blocks, so the record is finished even when building or
            // appending it fails.
            _recordService.FinishRecord(null);
        }

        private void CreateCustomerReportEntry()
        {
            // Without a report handler, neither Result nor the report is touched.
            if (_customerReportFileHandler == null)
            {
                return;
            }

            // Precedence runs in this order: any error entry gives Error, otherwise a finished
            // reset gives Done, and every other state (waiting, error or running) gives Cancel.
            Result = ErrorList.Any() ? ExecutorResult.Error : ActResetPxStatisticsState == ResetPxStatisticsState.ResetDoneState ? ExecutorResult.Done : ExecutorResult.Cancel;

            try
            {
                Section results = new Section(DrabeBexActivity.ResetStatistics.ToString(), DrabeBexText.ResetStatisticsTitle, Result.ToString());
                // Failures while writing the section are swallowed, so Proceed still returns
                // normally.
                _customerReportFileHandler.AddDataToFile<Section>(results);
            }
            catch (Exception ) { }
        }
    }
}
