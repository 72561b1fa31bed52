/*
 * Adds no members and still inherits both the key and the value string from Parameter.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TranslatableParameterKeyOnly : Parameter
    {
    }
}
