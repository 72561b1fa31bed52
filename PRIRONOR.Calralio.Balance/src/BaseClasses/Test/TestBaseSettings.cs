/*
 * Shared base for settings objects, with a helper that parses an int and throws an
 * ArgumentException with a localized message when parsing fails.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Test
{
    public abstract class TestBaseSettings : ObservableObject, ITestBaseSettings
    {
        public int GetIntFromString(string stringValue)
        {
            if (!int.TryParse(stringValue, out var value))
            {
                throw new ArgumentException(Text.ArgumentExceptionNotWithinExpectedRange);
            }

            return value;
        }
    }
}
