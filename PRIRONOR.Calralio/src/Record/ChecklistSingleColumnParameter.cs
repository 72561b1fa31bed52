/*
 * Plain data holder carrying only a single key string, with no value.
 */
namespace PRIRONOR.Calralio.Record
{
    public class ChecklistSingleColumnParameter
    {
        public string Key { get; set; }
    }
}
