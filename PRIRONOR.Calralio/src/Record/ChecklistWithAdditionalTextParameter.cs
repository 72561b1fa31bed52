/*
 * Plain data holder carrying a key, an additional key and one value string.
 */
namespace PRIRONOR.Calralio.Record
{
    public class ChecklistWithAdditionalTextParameter
    {
        public string Key { get; set; }
        public string KeyAdditional { get; set; }
        public string Value { get; set; }
    }
}
