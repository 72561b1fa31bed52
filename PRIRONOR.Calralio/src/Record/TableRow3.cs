/*
 * Holds a single array of value strings for this table row record type.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TableRow3
    {
        public string[] Values { get; set; }
    }
}
