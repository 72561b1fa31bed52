/*
 * Serializable report item whose constructors forward the id, title and value to
 * CustomerReportItem. setTableAttribute stores extra attributes as metadata and can be overridden.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class Table : CustomerReportItem
    {
        public Table()
        {
        }

        public Table(string InItemId) : base(InItemId)
        {
        }

        public Table(string InItemId, string inTitle) : base(InItemId, inTitle)
        {
        }

        public Table(string InItemId, string inTitle, string inValue) : base(InItemId, inTitle, inValue)
        {
        }

        /// <summary>
        /// Delegates to addMetaData, so attributes are stored alongside the item's other metadata.
        /// </summary>
        public virtual void setTableAttribute(string key, string value)
        {
            addMetaData(key, value);
        }
    }
}
