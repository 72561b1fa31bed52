/*
 * Plain data holder carrying a single key string and no value.
 */
namespace PRIRONOR.Calralio.Record
{
    public class Title
    {
        public string Key { get; set; }
    }
}
