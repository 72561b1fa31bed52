/*
 * Keeps a per-device folder of extracted firmware in step with downloaded zip files.
 * InitializeAsync reads a folder name from a device parameter, builds the download and archive
 * paths under the user's application data folder, and then runs the file synchronization on a
 * worker thread. Synchronization removes the archive folder, recreates it and extracts each
 * downloaded .zip into it. Subclasses supply the Firmwares list and may change the parameter key.
 * InitializeAsync must run before anything uses DownloadDirectory or ArchiveDirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.FirmwareUpdate
{
	public abstract class FirmwareArchive: IFirmwareArchive
	{
		private static readonly string DownloadBaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW");
		private static readonly string ArchiveBaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\Lars III\Data\Instrument SW");
		private readonly ICore _core;
		protected string DownloadDirectory;
		protected string ArchiveDirectory;

		protected FirmwareArchive(ICore core)
		{
			_core = core;
		}

		public abstract IEnumerable<IFirmware> Firmwares { get; protected set; }

		public virtual async Task InitializeAsync(string identification, CancellationToken cancellationToken)
		{
			// The parameter value becomes a subfolder under both base paths, so the download and
			// archive trees mirror each other per device.
			var folder = _core.Context.DeviceInfo.ReadParameter(FirmwareArchiveKey);
			DownloadDirectory = Path.Combine(DownloadBaseDirectory, folder);
			ArchiveDirectory = Path.Combine(ArchiveBaseDirectory, folder);

			// The token is only checked before the work starts; once extraction is running it is
			// not observed.
			await Task.Run(() => SynchronizeFilesAsync(), cancellationToken);
		}

		private void SynchronizeFilesAsync()
		{
			if (Directory.Exists(ArchiveDirectory))
				Directory.Delete(ArchiveDirectory, true);

			if (!Directory.Exists(ArchiveDirectory))
				Directory.CreateDirectory(ArchiveDirectory);

			// A missing download folder yields an empty sequence, so the archive folder is left
			// empty.
			foreach (string zip in Directory.Exists(DownloadDirectory) ? Directory.EnumerateFiles(DownloadDirectory) : new string[0])
			{
				// The comparison is case-sensitive, so a file ending in ".ZIP" is skipped.
				if (zip.EndsWith(".zip"))
				{
					string zipName = Path.GetFileName(zip);
					// Removes the four-character ".zip" suffix, so "fw1.zip" gives the folder name
					// "fw1".
					zipName = zipName.Substring(0, zipName.Length - 4);
					string zipFolder = Path.Combine(ArchiveDirectory, zipName);

					if (Directory.Exists(zipFolder) && Directory.GetCreationTime(zipFolder) < File.GetCreationTime(zip))
						Directory.Delete(zipFolder, true);

					if (!Directory.Exists(zipFolder))
						ZipFile.ExtractToDirectory(zip, ArchiveDirectory);
				}
			}
		}

		protected virtual string FirmwareArchiveKey => "FirmwareArchive";
	}
}
