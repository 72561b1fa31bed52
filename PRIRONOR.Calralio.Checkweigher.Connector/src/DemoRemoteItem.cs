/*
 * Holds a full path and modified time, which only this assembly can set.
 */
using System;

namespace PRIRONOR.Calralio.Checkweigher
{
    public class DemoRemoteItem : IRemoteItem
    {
        public string FullName { get; internal set; }
        public DateTime Modified { get; internal set; }
    }
}
