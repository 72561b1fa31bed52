/*
 * Holds a single array of key strings, with no further members or behaviour.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TableHeaderRptAbaComb
    {
        public string[] Keys { get; set; }
    }
}
