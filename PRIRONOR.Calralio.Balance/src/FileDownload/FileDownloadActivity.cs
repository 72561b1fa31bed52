/*
 * Lets the user pick a supported file type and download that type's file for the matching
 * identifier through FileDownloader. Activation reads the cell id, analog PCB id and serial number
 * in turn, keeping an empty string for any that fail, and then selects the first supported type.
 * The public setters reject blank identifiers, but activation writes the fields directly so that
 * empty values can stand. DownloadAsync moves State from Downloading to one of three end states
 * and sets Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    /// <summary>
    /// Downloads a data file of the balance from DSM: the cell data by the cell id, the analog PCB
    /// data by the PCB id, the device configuration by the serial number. The identifiers are read
    /// from the balance and may be changed before the download.
    /// </summary>
    public class FileDownloadActivity : BaseActivity
    {
        private readonly IBalance _balance;
        private readonly FileDownloader _fileDownloader;
        private FileDownloadState _state = FileDownloadState.SelectFile;
        private FileType _selectedFileType;
        private string _cellId;
        private string _analogPcbId;
        private string _serialNumber;

        public FileDownloadActivity(IBalance balance, FileDownloader fileDownloader, IFileTypes fileTypes)
        {
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
            _fileDownloader = fileDownloader ?? throw new ArgumentNullException(nameof(fileDownloader));
            // Copied into a list once, so the provider's sequence is not enumerated again later.
            SupportedFileTypes = (fileTypes ?? throw new ArgumentNullException(nameof(fileTypes))).SupportedFileTypes.ToList();
        }

        public override string Name => Text.FileDownloadTitle;

        public IEnumerable<FileType> SupportedFileTypes { get; }

        public FileDownloadState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                RaisePropertyChanged();
            }
        }

        public FileType SelectedFileType
        {
            get { return _selectedFileType; }
            set
            {
                _selectedFileType = value;
                RaisePropertyChanged();
                // Listeners of HasUnsavedData are also told to read it again on each change.
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        public string CellId
        {
            get { return _cellId; }
            // A blank value throws in CheckIdentifier before the field is written, so the old id
            // and no notification remain; the two setters below behave the same way.
            set { _cellId = CheckIdentifier(value); RaisePropertyChanged(); }
        }

        public string AnalogPcbId
        {
            get { return _analogPcbId; }
            set { _analogPcbId = CheckIdentifier(value); RaisePropertyChanged(); }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = CheckIdentifier(value); RaisePropertyChanged(); }
        }

        /// <summary>
        /// The identifier of the selected file type.
        /// </summary>
        public string Identifier
        {
            get
            {
                switch (SelectedFileType)
                {
                    case FileType.CellDataFile:
                        return CellId;
                    case FileType.AnalogPcbDataFile:
                        return AnalogPcbId;
                    // DeviceConfigurationFile and any other type fall back to the serial number.
                    default:
                        return SerialNumber;
                }
            }
        }

        private string CheckIdentifier(string value)
        {
            CheckInputValue(value);
            // Null, empty and whitespace-only values such as "  " are refused with
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
            return value;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Fields are written directly, not through the setters, so an empty fallback from
            // ReadIdentifier is kept instead of throwing.
            _cellId = await ReadIdentifier(_balance.GetCellIdAsync, cancellationToken);
            _analogPcbId = await ReadIdentifier(_balance.GetAnalogPcbacId, cancellationToken);
            _serialNumber = await ReadIdentifier(_balance.GetSerialNumberAsync, cancellationToken);
            // Enumerable.First throws InvalidOperationException when no file type is supported.
            SelectedFileType = SupportedFileTypes.First();
            // Needed because the direct field writes above raise no change notification.
            RaisePropertyChanged(nameof(CellId));
            RaisePropertyChanged(nameof(AnalogPcbId));
            RaisePropertyChanged(nameof(SerialNumber));
        }

        /// <summary>
        /// An identifier the balance cannot give stays empty for the user to enter.
        /// </summary>
        private static async Task<string> ReadIdentifier(Func<CancellationToken, Task<string>> read, CancellationToken cancellationToken)
        {
            try
            {
                return await read(cancellationToken);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public async Task DownloadAsync()
        {
            // Set before the await so listeners see Downloading while the call is pending.
            State = FileDownloadState.Downloading;
            try
            {
                // Identifier is read at this moment, so it follows the current SelectedFileType.
                bool found = await _fileDownloader.DownloadAsync(SelectedFileType, Identifier);
                // A missing file is a failed result but not an error: no exception is thrown and
                // State becomes NoFileFound.
                State = found ? FileDownloadState.DownloadCompleted : FileDownloadState.NoFileFound;
                Result = found ? ExecutorResult.Passed : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                State = FileDownloadState.DownloadFailed;
                Result = ExecutorResult.Failed;
                // Rethrown after State and Result are set, so the caller still gets the exception.
                throw;
            }
        }

        public void Finish()
        {
            // Completes the activity in any state; Result stays as the last DownloadAsync call
            // left it.
            RaiseCompleted();
        }
    }
}
