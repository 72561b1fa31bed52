using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Style.Controls
{
    /// <summary>
    /// A message the user only acknowledges with OK. Raised through an interaction request; the
    /// view shows its title and content with a single OK button.
    /// </summary>
    public class OkDialog : IConfirmation
    {
        public string Title { get; set; }

        public object Content { get; set; }

        /// <summary>
        /// Set when the user closed the dialog with OK.
        /// </summary>
        public bool Confirmed { get; set; }
    }
}
