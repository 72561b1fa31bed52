/*
 * Table subtype whose constructors only forward to Table; TableBuilder uses it for
 * as-found/as-left tables whose header cells carry ColGrp values 0 and 1.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class GroupedColumnTable : Table
    {
        public GroupedColumnTable()
        {

        }
        public GroupedColumnTable(string InItemId)
            : base(InItemId)
        {

        }
        public GroupedColumnTable(string InItemId, string inTitle)
            : base(InItemId, inTitle)
        {

        }

        public GroupedColumnTable(string InItemId, string inTitle, string inValue)
            : base(InItemId, inTitle,inValue)
        {

        }
    }
}
