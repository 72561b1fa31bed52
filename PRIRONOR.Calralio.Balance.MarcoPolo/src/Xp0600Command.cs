using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    /// <summary>
    /// Represents the <c>XP0600</c> SICS command.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.Sics.SicsCommand" />
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "XP0600", Justification = "This is the name of the SICS command.")]
    public class Xp0600Command : SicsCommand
    {
        public Xp0600Command(ISicsClient sicsClient)
            : base(sicsClient, "XP0600", new[] { "I4", "SYNEREX" })
        {
        }
        /// <summary>
        /// The balance answers the mode switch by starting anew and announcing itself, which ends
        /// the command.
        /// </summary>
        protected override State OnNewResponse(Response response)
        {
            return State.Completed;
        }
    }
}
