/*
 * Specializes file download so that activation presets the cell id to the balance serial number
 * and selects the first supported file type. Unsaved data is reported whenever either value has
 * moved away from these defaults.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.FileDownload
{
    public class FileDownloadActivity : PRIRONOR.Calralio.Balance.FileDownload.FileDownloadActivity
    {
        private readonly IBalance _balance;
        /// <summary>
        /// Serial number read at activation; it stays empty if that read fails.
        /// </summary>
        private string _originalAxSerialNumber = "";

        public FileDownloadActivity(IBalance balance, Calralio.Balance.FileDownload.FileDownloader fileDownloader, IFileTypes fileTypes) :
            base(balance, fileDownloader, fileTypes)
        {
            _balance = balance;
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                // The balance is cast to IDevice, so the instance passed in must implement that
                // interface, or the cast throws and is caught below.
                _originalAxSerialNumber = await ((IDevice)_balance).GetSerialNumberAsync(cancellationToken);
                CellId = _originalAxSerialNumber;
            }
            catch (Exception) { }
            // Requires at least one supported file type, because First throws on an empty
            // sequence.
            SelectedFileType = SupportedFileTypes.First();
        }

        public override bool HasUnsavedData
        {
            get
            {
                // For example, serial "123" and CellId "124" gives true even when the first file
                // type is still selected.
                return CellId != _originalAxSerialNumber || SelectedFileType != SupportedFileTypes.First();
            }
        }
    }
}
