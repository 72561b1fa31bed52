/*
 * Adds no members and inherits the array of value strings from TableRow unchanged.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TranslatableTableRow : TableRow
    {
    }
}
