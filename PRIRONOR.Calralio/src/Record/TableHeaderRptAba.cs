/*
 * Holds one array of key strings for this table header record type.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TableHeaderRptAba
    {
        public string[] Keys { get; set; }
    }
}
