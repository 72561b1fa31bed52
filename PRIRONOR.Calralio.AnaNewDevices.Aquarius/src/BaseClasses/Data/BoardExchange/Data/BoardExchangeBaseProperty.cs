/*
 * Editable device property whose value check runs a validation method passed in by the caller.
 * Each properties subclass can therefore enforce its own rule for new values.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public abstract class BoardExchangeBaseProperty : DeviceBaseProperty
    {
        public delegate void ValidateNewValueMethod(string value);

        public ValidateNewValueMethod ValidateNewValue { get; }

        public BoardExchangeBaseProperty(string propertyNameKey, string defaultValue,
            ValidateNewValueMethod validateNewValueMethod, Type type)
            : base(propertyNameKey, defaultValue, "", type, false)
        {
            ValidateNewValue = validateNewValueMethod;
        }

        /// <summary>
        /// The base class's value check is routed entirely to the supplied delegate.
        /// </summary>
        protected override void CheckValue(string value)
        {
            ValidateNewValue(value);
        }    
    }
}
