/*
 * Plain settable data holder implementing IFirmware with a firmware entry's name, remarks,
 * version, release date and file names.
 */
using System;

namespace PRIRONOR.Calralio.FirmwareUpdate
{
	public class Firmware: IFirmware
	{
		public string Name { get; set; }
		public string Remarks { get; set; }
		public string Version { get; set; }
		public DateTime ReleaseDate { get; set; }
		public string File { get; set; }
		public string SubFile1 { get; set; }
	}
}
