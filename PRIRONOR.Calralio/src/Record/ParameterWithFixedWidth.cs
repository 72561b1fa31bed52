/*
 * Plain data holder pairing a key string with a value string, and nothing more.
 */
namespace PRIRONOR.Calralio.Record
{
    public class ParameterWithFixedWidth
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
