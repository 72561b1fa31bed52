/*
 * Activity that drives a firmware update through an IFirmwareUpdater and fills the list of
 * available firmware from an IFirmwareArchive. On activation it advances the updater one step and
 * loads the archive for the updater's Identification. Each later UpdateAsync call advances the
 * updater again and reloads the archive when the updater reaches firmware selection or the
 * Ethernet question. Most properties read straight through to the updater. Its State and
 * ProgressPercent changes are re-raised so that the view model can refresh. Finish writes a record
 * with the chosen firmware version before completing.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Record;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Properties;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.FirmwareUpdate
{
    public class FirmwareUpdateBaseActivity : BaseActivity
    {
        public override string Name
        {
            get { return Text.FirmwareUpdateTitle; }
        }

        #region Fields

        private readonly IFirmwareUpdater _firmwareUpdater;
        private readonly IFirmwareArchive _firmwareArchive;
        private readonly IRecordService _recordService;
        private readonly IBalanceInfo _balanceInfo;

        #endregion

        #region Properties

        public global::PRIRONOR.Calralio.FirmwareUpdate.FirmwareUpdaterState State => _firmwareUpdater.State;

        public string Instruction => _firmwareUpdater.Instruction;

        public string InterfaceName
        {
            get { return _firmwareUpdater.InterfaceName; }
            set { _firmwareUpdater.InterfaceName = value; }
        }

        public IEnumerable<String> AvailableInterfaceNames => _firmwareUpdater.AvailableInterfaceNames;
        public IEnumerable<IChecklistItem> Checklist => _firmwareUpdater.Checklist;
        public string ChecklistTitle => _firmwareUpdater.ChecklistTitle;

        #endregion

        #region  Ctor

        public FirmwareUpdateBaseActivity(IFirmwareUpdater firmwareUpdater, IFirmwareArchive firmwareArchive, IRecordService recordService, IBalanceInfo balanceInfo)
        {
            _firmwareUpdater = firmwareUpdater;
            _firmwareArchive = firmwareArchive;
            _recordService = recordService;
            _balanceInfo = balanceInfo;
            // Needed so that updater changes reach this activity's listeners.
            _firmwareUpdater.PropertyChanged += _firmwareUpdater_PropertyChanged;
        }

        #endregion

        #region Run

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Failures are translated here. A ConnectorException becomes
            // ConnectionRequiredException, and an XmlException passes through unchanged. Anything
            // else is wrapped in an exception carrying the instrument-busy text, with the original
            // kept as the inner exception.
            try
            {
                await _firmwareUpdater.ProceedAsync(cancellationToken);
                await _firmwareArchive.InitializeAsync(_firmwareUpdater.Identification, cancellationToken);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (XmlException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception(Properties.Text.InstrumentBusyInstruction, e);
            }
        }

        /// <summary>
        /// Only State and ProgressPercent are forwarded. Properties such as Instruction and
        /// Checklist are re-read by the view model when State changes.
        /// </summary>
        protected virtual void _firmwareUpdater_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("State");
            }

            if (e.PropertyName == "ProgressPercent")
            {
                RaisePropertyChanged("ProgressPercent");
            }
        }

        public async Task UpdateAsync()
        {
            // Each step runs on the base class's CancellationTokenSource and is kept in
            // CurrentTask while it runs.
            CurrentTask = _firmwareUpdater.ProceedAsync(CancellationTokenSource.Token);
            await CurrentTask;

            // The archive is reloaded only in these two states. Firmwares is raised afterwards so
            // that bindings fetch the new list.
            if (_firmwareUpdater.State == FirmwareUpdaterState.SelectFirmware || _firmwareUpdater.State == FirmwareUpdaterState.AskForEthernetInterface)
            {
                 CurrentTask = _firmwareArchive.InitializeAsync(_firmwareUpdater.Identification, CancellationTokenSource.Token);
                await CurrentTask;
                RaisePropertyChanged("Firmwares");
            }

        }

        public void Finish()
        {
            // A record is written only when a firmware was selected, but Completed is raised in
            // either case.
            if (SelectedFirmware != null)
            {
                _recordService.StartRecord(GetType().FullName);
                var f = new FormattedResult();
                f.AppendTitle(new Title { Key = "Base:Data" });
                f.AppendParameter(new Parameter { Key = "Base:SoftwareVersion", Value = SelectedFirmware.Version });
                _recordService.AppendPart(f);
                _recordService.FinishRecord();
            }

            RaiseCompleted();
        }


        /// <summary>
        /// Returns the updater's reset task without awaiting it.
        /// </summary>
        public Task Restart()
        {
            CurrentTask = _firmwareUpdater.Reset(CancellationTokenSource.Token);
            return CurrentTask;
        }
        protected override async Task OnCancelAsync()
        {
            // The updater is told about the cancel before the base cancellation runs.
            await _firmwareUpdater.Canceled(CancellationTokenSource.Token);
            await base.OnCancelAsync();
        }

        #endregion

        #region Eth

        /// <summary>
        /// Replaces the updater's Identification, which the next archive initialization in
        /// UpdateAsync uses.
        /// </summary>
        public void SetStaticIdentification(String staticIdentification)
        {
            _firmwareUpdater.Identification = staticIdentification;
        }

        public String GetBalanceModel()
        {
            return _balanceInfo.ModelName;
        }


        #endregion

        #region Firmware
        public int ProgressPercent => _firmwareUpdater.ProgressPercent;

        public IEnumerable<IFirmware> Firmwares => _firmwareArchive.Firmwares;

        /// <summary>
        /// Stored on the updater itself, so the version recorded by Finish is whatever the updater
        /// currently holds.
        /// </summary>
        public IFirmware SelectedFirmware
        {
            get { return _firmwareUpdater.Firmware; }
            set { _firmwareUpdater.Firmware = value; }
        }

        #endregion

        /// <summary>
        /// True only while the updater is in the Updating state.
        /// </summary>
        public override bool HasUnsavedData => (_firmwareUpdater.State == FirmwareUpdaterState.Updating);

        protected override void Dispose(bool disposing)
        {
            (_firmwareUpdater as IDisposable)?.Dispose();
            base.Dispose(disposing);
        }
    }
}
