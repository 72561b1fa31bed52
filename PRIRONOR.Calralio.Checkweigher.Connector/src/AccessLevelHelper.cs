namespace PRIRONOR.Calralio.Checkweigher
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A helper class for converting back and forth for access levels. 
    /// </summary>
    public static class AccessLevelHelper
    {
        /// <summary>
        /// Gets the matching access level for the given skills.
        /// </summary>
        /// <param name="skills">The skills.</param>
        /// <exception cref="System.InvalidOperationException">Thrown in case of a programming error.</exception>
        public static AccessLevel AccessLevelForDsmSkills(IList<string> skills)
        {
            if (skills.Contains("81000181"))
            {
                return AccessLevel.Service3;
            }

            if (skills.Contains("81000180"))
            {
                return AccessLevel.Service2;
            }

            if (skills.Contains("81000183"))
            {
                return AccessLevel.Service1;
            }

            throw new InvalidOperationException();
        }
    }
}
