/*
 * Exposes a FluentFTP listing entry's full name and modified time as a remote item.
 */
using FluentFTP;
using System;

namespace PRIRONOR.Calralio.Checkweigher
{
    class FtpRemoteItem : IRemoteItem
    {
        internal FtpListItem Item { get; set; }
        public string FullName => Item.FullName;
        public DateTime Modified => Item.Modified;
    }
}
