/*
 * Holds one parsed firmware history entry, filled in by the provider through internal setters.
 * Details are always reported as available, and SoftwareId starts as a single space, so entries
 * without one never hold null.
 */
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.History;
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory
{
    public class FirmwareHistoryItem: IFirmwareHistoryItem
    {
        public string Name
        {
            get;
            internal set;
        }

        public DateTime Timestamp
        {
            get;
            internal set;
        }

        public bool HasDetails
        {
            get
            {
                return true;
            }
        }

        public string Version
        {
            get;
            internal set;
        }

        public string SoftwareId
        {
            get;
            internal set;
        } = " ";
    }
}
