using System.Collections.Generic;

namespace PRIRONOR.Calralio.DSM
{
    /// <summary>
    /// Represents the user logged in at the DSM service.
    /// </summary>
    public interface IDsmUser
    {
        /// <summary>
        /// First name.
        /// </summary>
        string FirstName { get; }

        /// <summary>
        /// Last name.
        /// </summary>
        string LastName { get; }

        /// <summary>
        /// Name for display.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Technician id.
        /// </summary>
        string TechnicianId { get; }

        /// <summary>
        /// Service provider.
        /// </summary>
        string ServiceProvider { get; }

        /// <summary>
        /// Skills of the user.
        /// </summary>
        IEnumerable<string> Skills { get; }
    }
}
