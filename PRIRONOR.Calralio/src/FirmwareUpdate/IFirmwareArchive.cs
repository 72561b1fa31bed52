using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.FirmwareUpdate
{
	/// <summary>
	/// Source of the firmware available for one identification.
	/// </summary>
	public interface IFirmwareArchive
	{
		/// <summary>
		/// Returns all firmware for this interafce
		/// </summary>
		IEnumerable<IFirmware> Firmwares { get; }

		/// <summary>
		/// Loads the firmware list for the identification; Firmwares depends on it having finished.
		/// </summary>
		Task InitializeAsync(string identification, CancellationToken cancellationToken); 
	}
}
