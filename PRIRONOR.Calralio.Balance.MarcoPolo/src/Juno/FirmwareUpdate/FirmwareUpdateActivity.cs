/*
 * Drives a wizard-style task that lists firmware packages for the connected device and copies the
 * one the user picks into a chosen folder. OnActivateAsync scans an archive folder for *.raucb
 * files whose names match the device, and Proceed then advances ActFirmwareUpdateState. From the
 * selected state, CopySoftware runs the copy on a thread-pool thread and ends in a done,
 * already-exists or error state. The archive folder, target folder and selected firmware are kept
 * in static fields, so every instance shares them and the static copy routine reads them. A view
 * model listens to PropertyChanged here to refresh its text and button state.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using PRIRONOR.Calralio.Balance.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
{
    /// <summary>
    /// Activity in charge of business logic of firmwareupdate activity.
    /// </summary>
    public class FirmwareUpdateActivity : BaseActivity
    {
        #region fields

        private ObservableCollection<IFirmware> firmwares;
        private FirmwareUpdateState _actFirmwareUpdateState;

        private readonly IRecordService _recordService;
        private readonly ICore _core;

        /// <summary>
        /// Static, so it holds whatever the most recent activation computed; CopySoftwareTask
        /// builds the source path from this folder rather than from the firmware's stored path.
        /// </summary>
        private static string ArchiveDirectory;
        private static string _targetPathName;
        private static IFirmware _selectedFirmware;

        #endregion fields

        #region properties

        /// <summary>
        /// State of the firmware update
        /// </summary>
        public FirmwareUpdateState ActFirmwareUpdateState
        {
            get { return _actFirmwareUpdateState; }
            private set
            {
                _actFirmwareUpdateState = value;
                // Announcing every state change is what lets the view model recompute its
                // instruction, label and proceed command.
                RaisePropertyChanged(nameof(ActFirmwareUpdateState));
            }
        }

        public ObservableCollection<IFirmware> Firmwares
        {
            get
            {
                return firmwares;
            }
            set
            {
                firmwares = value;
                RaisePropertyChanged(nameof(Firmwares));
            }
        }

        /// <summary>
        /// Name of the activity
        /// </summary>
        public override string Name
        {            
            get
            {                
                return MarcoPoloText.SoftwareUpdateTitle ;
            }
        }

        /// <summary>
        /// Proceed the activity to the next state.
        /// </summary>
        public async Task Proceed()
        {
            // Finish states end the activity, and only a successful copy writes a record first. In
            // FirmWareSelectedState the state moves to downloading before the copy starts, so the
            // proceed command is disabled while it runs. Any other state, such as waiting for a
            // selection, does nothing.
            switch (ActFirmwareUpdateState)
            {
                case FirmwareUpdateState.DownloadErrorState:
                case FirmwareUpdateState.NoFirmwareFoundState:
                case FirmwareUpdateState.FileAlreadyExistState:
                    RaiseCompleted();
                    break;
                case FirmwareUpdateState.FirmwareDownloadDoneState:
                    CreateRecord();
                    RaiseCompleted();
                    break;
                case FirmwareUpdateState.FirmWareSelectedState:
                    ActFirmwareUpdateState = FirmwareUpdateState.DownloadFirmwareState;
                    await CopySoftware();
                    break;
            }
        }

        public string TargetPathName
        {
            get { return _targetPathName; }
            set
            {
                // Null, empty and non-existent directories are rejected with ArgumentException, so
                // an unusable target is never stored; an unchanged value raises no notification.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
                }
                if (!Directory.Exists(value))
                {
                    throw new ArgumentException(Text.DirectoryDoesNotExist);
                }
                if (value != _targetPathName)
                {
                    _targetPathName = value;
                    RaisePropertyChanged(nameof(TargetPathName));
                }
            }
        }

        public IFirmware SelectedFirmware
        {
            get { return _selectedFirmware; }
            set
            {
                _selectedFirmware = value;
                // Assigning always resets the state to FirmWareSelectedState, even when the same
                // or a null firmware is passed in.
                ActFirmwareUpdateState = FirmwareUpdateState.FirmWareSelectedState;
            }
        }

        #endregion properties

        #region constructors
        /// <summary>
        /// Constructor
        /// 
        /// </summary>
        /// <param name="recordService">Record Service</param>
        /// <param name="core">Core class</param>
        public FirmwareUpdateActivity(IRecordService recordService, ICore core)
        {
            _recordService = recordService;
            _core = core;
        }
        #endregion constructors

        #region methods
        /// <summary>
        /// OnActivateAsync - Called when the activity activates.
        /// Reads the firmware packages of this device from the archive directory.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Default archive location under the roaming application data folder, used unchanged
            // when the device names no archive subfolder.
            ArchiveDirectory =
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW");

            try
            {
                // The device parameter names a subfolder, and the appended backslash makes the
                // combined path end in a separator; any failure while reading it leaves the
                // default path.
                var folder = _core.Context.DeviceInfo.ReadParameter("FirmwareArchive") + "\\";
                ArchiveDirectory = Path.Combine(ArchiveDirectory, folder);
            }
            catch (Exception)
            {
                // No archive folder for software update specified.
                // No action - ArchiveDirectory already set above.
            }
            
            // A missing archive folder yields an empty list, which ends in NoFirmwareFoundState
            // below.
            var firmwaresLocal = Directory.Exists(ArchiveDirectory)
                ? Directory.GetFiles(ArchiveDirectory, "*.raucb").AsEnumerable()
                : Enumerable.Empty<string>();

            Firmwares = new ObservableCollection<IFirmware>();
            String myName = _core.Context.DeviceInfo.Name;
            foreach (string firmware in firmwaresLocal)
            {
                try
                {
                    // File names are read as remarks_device_Vversion.raucb: for device Dev1,
                    // Main_Dev1_V2.3.raucb gives remarks Main and version 2.3. A name too short to
                    // index throws and is skipped by the empty catch.
                    var splittedFirmwareName = Path.GetFileName(firmware).Split('_');
                    if (splittedFirmwareName[1] != myName)
                        continue;
                    splittedFirmwareName[2] = splittedFirmwareName[2].Replace(".raucb", ""); // remove file extension
                    // Replace removes every capital V in the part, not only a leading one.
                    splittedFirmwareName[2] = splittedFirmwareName[2].Replace("V", ""); // remove V for version
                    // ReleaseDate is the scan time, not a value taken from the file.
                    Firmwares.Add(new Firmware() { Name = myName, ReleaseDate = DateTime.Now, File = firmware, Remarks = splittedFirmwareName[0], Version = splittedFirmwareName[2] });
                }
                catch (Exception)
                {
                }
            }
            if (Firmwares.Count == 0)
            {
                ActFirmwareUpdateState = (FirmwareUpdateState.NoFirmwareFoundState);
            }

            // Completes synchronously; the method does no real asynchronous work.
            await Task.FromResult(0);
        }

        /// <summary>
        /// Writes a record that holds the selected firmware's version. Errors while building it,
        /// including a null selection, are swallowed, and FinishRecord is called whether or not
        /// building succeeded.
        /// </summary>
        private void CreateRecord()
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                var formattedResult = new FormattedResult();
                formattedResult.AppendParameter(new Parameter()
                                                    {
                                                        Key = "DrabeBex:FirmwareVersion" , Value = SelectedFirmware.Version
                                                    });
                _recordService.AppendPart(formattedResult);
            }
            catch
            {
            }
            _recordService.FinishRecord(null);
        }

        /// <summary>
        /// Copy software
        /// </summary>
        /// <returns></returns>
        private async Task CopySoftware()
        {
            try
            {
                // An existing file with the same name in the target folder stops the copy before
                // anything is written.
                if (File.Exists(Path.Combine(_targetPathName, Path.GetFileName(_selectedFirmware.File))))
                {
                    ActFirmwareUpdateState = FirmwareUpdateState.FileAlreadyExistState;
                    return;
                }
                ActFirmwareUpdateState = FirmwareUpdateState.DownloadFirmwareState;
                // Runs the copy on a thread-pool thread. If the token is already cancelled or the
                // copy throws, awaiting rethrows and the catch below sets DownloadErrorState.
                await Task.Run(() => CopySoftwareTask(), CancellationTokenSource.Token);
                ActFirmwareUpdateState = FirmwareUpdateState.FirmwareDownloadDoneState;
            }
            catch (Exception)
            {
                ActFirmwareUpdateState = FirmwareUpdateState.DownloadErrorState;
            }
        }

        /// <summary>
        /// Copy Software to target location
        /// </summary>
        /// <returns></returns>
        private static void CopySoftwareTask()
        {
            // An empty target throws ArgumentNullException, which CopySoftware turns into
            // DownloadErrorState.
            if (string.IsNullOrEmpty(_targetPathName))
            {
                throw new ArgumentNullException(nameof(_targetPathName));
            }
            if (Path.GetFileName(_selectedFirmware.File) != null)
            {
                // Source and destination share the bare file name; File.Copy without overwrite
                // throws if the target file appeared after the existence check.
                File.Copy(Path.Combine(ArchiveDirectory, Path.GetFileName(_selectedFirmware.File)), Path.Combine(_targetPathName, Path.GetFileName(_selectedFirmware.File)));
            }
        }

        #endregion methods
    }
}
