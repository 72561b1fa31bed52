using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    /// <summary>
    /// Counter int based BaseModifyMultipleDataProperty.
    /// </summary>
    public class CounterIntProperty : CounterIntBaseProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CounterIntProperty"/> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        public CounterIntProperty(string propertyNameKey)
            : base(propertyNameKey)
        {
        }

        /// <summary>
        /// Determines whether the supplied value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        protected override void CheckValue(string value)
        {
            // The base class already runs the same int parse, so this repeat check is redundant
            // but harmless.
            base.CheckValue(value);

            if (!(int.TryParse(value, out _)))
            {
                throw new ArgumentException(string.Format(AquariusText.ValueMustBeUpTo, 0, int.MaxValue));
            }
        }
    }
}
