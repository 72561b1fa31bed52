/*
 * Plain data holder pairing a title key string with a value string.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TitleWithValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
