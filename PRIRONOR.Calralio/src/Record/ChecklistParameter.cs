/*
 * Plain data holder pairing a checklist key string with its value string.
 */
namespace PRIRONOR.Calralio.Record
{
    public class ChecklistParameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
