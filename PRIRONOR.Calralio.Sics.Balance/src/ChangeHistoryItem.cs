/*
 * Holds one change record's name, timestamp, old and new value, settable only inside this
 * assembly; HasDetails is always false.
 */
using System;
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class ChangeHistoryItem: IChangeHistoryItem
	{
		#region Properties

		public string Name { get; internal set; }
		public DateTime Timestamp { get; internal set; }
		public bool HasDetails => false;
		public string OldValue { get; internal set; }
		public string NewValue { get; internal set; }

		#endregion
	}
}
