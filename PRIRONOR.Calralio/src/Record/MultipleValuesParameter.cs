/*
 * Plain data holder pairing one key string with an array of value strings.
 */
namespace PRIRONOR.Calralio.Record
{
    public class MultipleValuesParameter
    {
        public string Key { get; set; }
        public string[] Values { get; set; }
    }
}
