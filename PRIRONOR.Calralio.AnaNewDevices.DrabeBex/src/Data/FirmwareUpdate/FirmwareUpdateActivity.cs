/*
 * Drives a DrabeBex firmware update as a small state machine held in ActFirmwareUpdateState. On
 * activation it scans an archive folder for .bin files, keeps those whose version suits the
 * function boards the device reports, and sets NoFirmwareFoundState if none remain. Setting
 * SelectedFirmware arms FirmWareSelectedState. The next Proceed sends the file to the device and
 * moves to a done or error state, and a further Proceed writes a record of the version and any
 * device errors and completes the activity. ErrorList is filled by the download step and turned
 * into table rows by CreateRecord.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate
{
    public class FirmwareUpdateActivity : BaseActivity
    {
        #region Instance members

        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private ObservableCollection<IFirmware> firmwares;

        /// <summary>
        /// Root folder scanned by OnActivateAsync. It sits under the per-user roaming application
        /// data folder, with the relative subpath kept as given.
        /// </summary>
        static readonly string ArchiveDirectory =
       Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
           @"Synerex Alnolor\DSM\FileDistribution\LAB_AnaChem");

        private FirmwareUpdateState _actFirmwareUpdateState;
        private IRecordService _recordService;
        private ICore _core;


        #endregion

        #region Constructors

        public FirmwareUpdateActivity(
            IDrabeBexCommunication drabeBexCommunication,
            IRecordService recordService,
            ICore core)
        {
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
            _core = core;
        }

        #endregion

        #region Further members

        #region Properties

        public FirmwareUpdateState ActFirmwareUpdateState
        {
            get { return _actFirmwareUpdateState; }
            private set
            {
                _actFirmwareUpdateState = value;
                RaisePropertyChanged("ActFirmwareUpdateState");
            }
        }

        public ObservableCollection<IFirmware> Firmwares
        {
            get { return firmwares; }
            set
            {
                firmwares = value;
                RaisePropertyChanged(nameof(Firmwares));
            }
        }

        public override string Name
        {
            get { return DrabeBexText.SoftwareUpdateTitle; }
        }

        #endregion
        #region Public Member Functions

        /// <summary>
        /// Each call advances one step based on the current state. The error, none-found and done
        /// states finish the activity, and the error and done cases first write a record.
        /// FirmWareSelectedState performs the download. Any other state, including
        /// DownloadFirmwareState while a transfer runs, makes the call do nothing.
        /// </summary>
        public async Task Proceed()
        {
            switch (ActFirmwareUpdateState)
            {
                case FirmwareUpdateState.DownloadErrorState:
                    CreateRecord();
                    RaiseCompleted();
                    break;

                case FirmwareUpdateState.NoFirmwareFoundState:
                    RaiseCompleted();
                    break;

                case FirmwareUpdateState.FirmwareDownloadDoneState:
                    CreateRecord();
                    RaiseCompleted();
                    break;

                case FirmwareUpdateState.FirmWareSelectedState:
                    // Set before the await so the UI shows the download in progress and a second
                    // Proceed during the transfer falls through the switch.
                    ActFirmwareUpdateState = FirmwareUpdateState.DownloadFirmwareState;

                    DrabeBexError err;
                    try
                    {
                        // The transfer runs on the thread pool with the activity's cancellation
                        // token. A thrown exception, including cancellation, moves to
                        // DownloadErrorState without an ErrorList entry, whereas a returned error
                        // code is also listed.
                        err = await Task.Run(async () =>
                        {
                            return await _drabeBexCommunication.UpdateFirmware(SelectedFirmware.File,
                                CancellationTokenSource.Token);
                        });
                    }
                    catch (Exception)
                    {
                        ActFirmwareUpdateState = FirmwareUpdateState.DownloadErrorState;
                        break;
                    }
                    if (err.errorCode != 0)
                    {
                        ActFirmwareUpdateState = FirmwareUpdateState.DownloadErrorState;
                        AddToErrorList(DrabeBexText.FirmwareUpdateTitle, err);
                        // Error code 410 also drops the connection through the core, after the
                        // error has been added to ErrorList.
                        if (err.errorCode == 410)
                        {
                            await _core.DisconnectAsync(CancellationTokenSource.Token);
                        }
                    }
                    else
                    {
                        ActFirmwareUpdateState = FirmwareUpdateState.FirmwareDownloadDoneState;
                    }

                    break;
            }
        }

        #endregion


        #region Protected Member Functions
        /// <summary>
        /// Rebuilds the selectable list on each activation. The board queries run once before the
        /// loop, and each file is parsed inside its own try, so a name with too few parts or an
        /// unparsable version skips only that file.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            IEnumerable<string> binFiles = Directory.GetFiles(ArchiveDirectory, "*.bin").AsEnumerable<string>();
            Firmwares = new ObservableCollection<IFirmware>();
            bool hasKFBoard = await _drabeBexCommunication.HasKfFunctionBoardAsync(cancellationToken);
            bool hasPxBoard = await _drabeBexCommunication.HasPxFunctionBoardAsync(cancellationToken);
            string[] names;
            string[] parts;
            string version;
            foreach (var file in binFiles)
            {
                // File name DrabeBex_DrabeBexSupportFirmware_iOS_2.0.0_LAB_Adapter_LAB_AnaChem.bin
                try
                {
                    // For the example name below, names[0] is "DrabeBex" and names[3] is "2.0.0".
                    // Files from other devices in the same folder fail the first check.
                    names = Path.GetFileName(file).Split('_');
                    if (names[0] != "DrabeBex")
                        continue;
                    // A version such as "2" with no dot throws at parts[1], and the catch skips
                    // that file.
                    parts = names[3].Split('.');
                    version = parts[0] + "." + parts[1]; // eg. Version = "2.0" From  Version = "2.0.0"
                    if (hasPxBoard)
                    {
                        // The version must be at least 2.6 for a Px board: "2.6" and "2.10" are
                        // kept and "2.5" is skipped. With both boards fitted, both checks apply, so
                        // the Px limit decides.
                        if (new Version(version) < new Version(2, 6))
                            continue;
                    }
                    if (hasKFBoard)
                    {
                        // A KF board needs at least 2.0, so "1.9" is skipped and "2.0" kept.
                        // Decimal parsing reads "2.10" as 2.1, which still passes.
                        if (decimal.Parse(version, NumberStyles.Any, CultureInfo.InvariantCulture) < new decimal(2))
                            continue;
                    }
                    // Name is always "DrabeBex" here. ReleaseDate is the scan time, not a value
                    // read from the file, and Version is the shortened major.minor form.
                    Firmwares.Add(new Firmware
                    {
                        Name = names[0],
                        ReleaseDate = DateTime.Now,
                        File = file,
                        Remarks = Text.NA,
                        Version = version
                    });
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            // An empty list switches to NoFirmwareFoundState so the next Proceed completes at
            // once; otherwise the state is left unchanged.
            if (Firmwares.Count == 0)
            {
                ActFirmwareUpdateState = FirmwareUpdateState.NoFirmwareFoundState;
            }

            await Task.FromResult(0);
        }

        #endregion

        #region Private Member Functions

        /// <summary>
        /// Zero means success and adds nothing. Empty message, source or detail strings become "-"
        /// so every column of the table in CreateRecord has text.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0) return;

            DrabeBexTestError drabeBexTestError = new DrabeBexTestError
            {
                ItemText1 = test,
                ItemText2 = error.errorCode.ToString(),
                ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-",
                ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-",
                ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-"
            };

            ErrorList.Add(drabeBexTestError);
        }

        #endregion

        public ObservableCollection<IDrabeBexTestError> ErrorList =
            new ObservableCollection<IDrabeBexTestError>();


        /// <summary>
        /// Return the First selected FW the UI provide.
        /// </summary>
        public IFirmware SelectedFirmware
        {
            get { return _selectedFirmware; }
            // Choosing a firmware arms the download, because Proceed only starts UpdateFirmware
            // from the state set here. A new choice before Proceed only replaces the file.
            set
            {
                _selectedFirmware = value;
                ActFirmwareUpdateState = FirmwareUpdateState.FirmWareSelectedState;
            }
        }

        private IFirmware _selectedFirmware;

        #region Private Member Functions

        /// <summary>
        /// Writes one record, named after this type's full name, holding the selected version and,
        /// when ErrorList has entries, a titled table with one row per error. Exceptions while
        /// building are swallowed, so FinishRecord is still reached and the record closed, possibly
        /// without its part.
        /// </summary>
        private void CreateRecord()
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                FormattedResult formattedResult = new FormattedResult();
                formattedResult.AppendParameter(new Parameter { Key = "DrabeBex:FirmwareVersion", Value = SelectedFirmware.Version});

                if (ErrorList.Count > 0)
                {
                    formattedResult.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                    try
                    {
                        foreach (IDrabeBexTestError err in ErrorList)
                        {
                            formattedResult.AppendTableRow(new TableRow
                            {
                                Values = new[]
                                {
                                    err.ItemText1,
                                    DrabeBexText.Code + ": " + err.ItemText2,
                                    DrabeBexText.Message + ": " + err.ItemText3,
                                    DrabeBexText.Source + ": " + err.ItemText4,
                                    DrabeBexText.Detail + ": " + err.ItemText5
                                }
                            });
                        }
                    }
                    catch (Exception)
                    {

                        // ignored
                    }
                }

                _recordService.AppendPart(formattedResult);
            }
            catch
            {
                // ignored
            }
            _recordService.FinishRecord(null);
        }
        #endregion
        #endregion
    }
}
