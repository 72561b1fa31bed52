/*
 * Editable string property for board exchange data; its value check is the delegate the caller
 * passes.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class BoardExchangeStringProperty : BoardExchangeBaseProperty
    {
        public BoardExchangeStringProperty(string propertyNameKey, string defaultValue, ValidateNewValueMethod validateNewValueMethod)
            : base(propertyNameKey, defaultValue, validateNewValueMethod, typeof(string))
        {
        }
    }
}
