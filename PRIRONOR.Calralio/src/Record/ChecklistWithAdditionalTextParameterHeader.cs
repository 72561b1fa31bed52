/*
 * Plain data holder carrying a key and an additional key, without any value.
 */
namespace PRIRONOR.Calralio.Record
{
    public class ChecklistWithAdditionalTextParameterHeader
    {
        public string Key { get; set; }
        public string KeyAdditional { get; set; }
    }
}
