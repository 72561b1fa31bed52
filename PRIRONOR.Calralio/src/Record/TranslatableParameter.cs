/*
 * Adds no members and inherits the key and value strings from Parameter unchanged.
 */
namespace PRIRONOR.Calralio.Record
{
    public class TranslatableParameter : Parameter
    {
    }
}
