/*
 * Holds one array of key strings, the same shape as TableHeader, as a separate type.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TableHeader2
    {
        public string[] Keys { get; set; }
    }
}
