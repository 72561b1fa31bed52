using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses
{
    /// <summary>
    /// A history timestamp the balance did not give (e.g. an entry without date) is left at its
    /// default; such a timestamp is shown blank.
    /// </summary>
    public class BlankTimestampConverter
    {
        /// <summary>
        /// The value of a timestamp that was never set.
        /// </summary>
        public DateTime UnsetDateTime => default(DateTime);
    }
}
