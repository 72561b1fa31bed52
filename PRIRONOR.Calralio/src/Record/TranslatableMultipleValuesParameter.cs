/*
 * Adds no members and inherits the key and the values array from MultipleValuesParameter.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TranslatableMultipleValuesParameter : MultipleValuesParameter
    {
    }
}
