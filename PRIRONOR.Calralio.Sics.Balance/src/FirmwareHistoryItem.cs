/*
 * Holds one firmware-history entry with its name, timestamp, software id and version, all set only
 * inside this assembly, and it always reports that details exist.
 */
using System;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class FirmwareHistoryItem : IFirmwareHistoryItem, IHistoryItem
	{
		public string Name
		{
			get;
			internal set;
		}

		public DateTime Timestamp { get; internal set;}

		public bool HasDetails
		{
			get
			{
				return true;
			}
		}

		public string SoftwareId { get; internal set;}

		public string Version { get; internal set;}

		public FirmwareHistoryItem()
		{
		}
	}
}
