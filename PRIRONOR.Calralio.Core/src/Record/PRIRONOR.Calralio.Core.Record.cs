/*
 * Holds one record's descriptive data on top of RecordNode, plus a list of nested records. Code
 * outside this assembly can read the values but cannot create a record or set any property except
 * through the list.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Record
{
    public class Record : PRIRONOR.Calralio.Record.RecordNode
    {
        /// <summary>
        /// A fresh GUID string is made for each instance, so two records never share an Id, even
        /// when both are built from the same identifier.
        /// </summary>
        public string Id { get; } = System.Guid.NewGuid().ToString();
        public string Type { get; internal set; }
        public System.DateTime StartTime { get; internal set; }
        public System.DateTime EndTime { get; internal set; }
        public string RecordVersion { get; internal set; }
        public string Lars3Version { get; internal set; }
        public string DsmVersion { get; internal set; }
        public string TechnicianId { get; internal set; }
        public string ModelType { get; internal set; }
        public string Model { get; internal set; }
        public string SerialNumber { get; internal set; }
        public string ActivityName { get; internal set; }
        public string ContextId { get; internal set; }
        public string ContextType { get; internal set; }
        /// <summary>
        /// The list is created once and cannot be replaced, but callers can still add or remove
        /// child records through it.
        /// </summary>
        public System.Collections.Generic.IList<Record> SubRecords { get; } = new System.Collections.Generic.List<Record>();

        /// <summary>
        /// Internal, so only code in this assembly can create records; the identifier goes to
        /// RecordNode unchanged.
        /// </summary>
        internal Record(string identifier) : base(identifier)
        {
        }
    }
}
