using System;

namespace PRIRONOR.Calralio.FirmwareUpdate
{
	/// <summary>
	/// Summary description for IFirmware.
	/// </summary>
	public interface IFirmware
	{
		/// <summary>
		/// This is the name shown in the firmware selection tree.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// This is the remark shown in the firmware selection site.
		/// </summary>
		string Remarks { get; }

		/// <summary>
		/// This is the version shown in the firmware selection site.
		/// </summary>
		string Version { get; }

		/// <summary>
		/// This is the date shown in the firmware selection site.
		/// </summary>
		DateTime ReleaseDate { get; }
		
		/// <summary>
		/// This is the name of the flash file.
		/// </summary>
		string File { get; }

		/// <summary>
		/// This is the name of the 2nd flash file. This is only present for multi target flash
		/// download firmwares.
		/// </summary>
		string SubFile1 { get; }
	}
}
