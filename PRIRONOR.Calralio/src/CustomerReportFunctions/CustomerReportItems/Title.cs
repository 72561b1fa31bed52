/*
 * Serializable title report item. Its constructors forward the id, title and value unchanged to
 * CustomerReportItem.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class Title : CustomerReportItem
    {
        public Title()
        {
        }

        public Title(string InItemId) : base(InItemId)
        {
        }

        public Title(string InItemId, string inTitle) : base(InItemId, inTitle)
        {
        }

        public Title(string InItemId, string inTitle, string inValue) : base(InItemId, inTitle, inValue)
        {
        }
    }
}
