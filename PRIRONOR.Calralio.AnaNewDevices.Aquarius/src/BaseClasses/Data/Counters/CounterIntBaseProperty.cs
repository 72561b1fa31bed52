using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    /// <summary>
    /// Vase class for int based counter properties.  Normally use the <see cref="CounterIntProperty"/> class
    /// instead of this class, unless you need to work with a non default <see cref="CounterBaseProperty.PropertyType"/>.
    /// </summary>
    public abstract class CounterIntBaseProperty : CounterBaseProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CounterIntBaseProperty"/> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to lookup name of the property in table files.</param>
        protected CounterIntBaseProperty(string propertyNameKey)
            : base(propertyNameKey, typeof(int))
        {
        }

        /// <summary>
        /// Determines whether the supplied value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <exception cref="ArgumentException">Thrown when value is not valid.</exception>
        protected override void CheckValue(string value)
        {
            base.CheckValue(value);
            // The digit-only check in the base class does not catch overflow. Example:
            // "2147483648" passes the regex but fails TryParse.
            if (!(int.TryParse(value, out _)))
            {
                throw new ArgumentException(string.Format(AquariusText.ValueMustBeUpTo, 0, int.MaxValue));
            }
        }
    }
}
