using System;
using System.Threading.Tasks;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// A question or notification raised through an interaction request. The mode tells the view
    /// which buttons to show; Confirmed holds the user's answer.
    /// </summary>
    public class Confirmation : IConfirmation
    {
        public enum ConfirmationMode
        {
            Default,
            Notification,
            Information,
            Error,
            Confirmation,
            OK,
            OKCancel,
            OkCancel,
            ConfirmCancel,
            YesNo,
            NoYes,
            NoCancel,
            TwoButtons,
            BoolMode,
            DiscardChanges,
            QuestionRetryCancel,
            RadioButton,
            Tick,
        }

        public Confirmation(ConfirmationMode mode)
        {
            Mode = mode;
        }

        public ConfirmationMode Mode { get; }

        public string Title { get; set; }

        public object Content { get; set; }

        public bool Confirmed { get; set; }

        public string AcceptLabel { get; set; }

        public string CancelLabel { get; set; }

        public string Remarks { get; set; }

        public bool AllowsRemarks { get; set; }

        public bool AllowsRetry { get; set; }

        /// <summary>
        /// Run when the user accepts, before the request's callback.
        /// </summary>
        public Func<Confirmation, Task> AcceptTask { get; set; }
    }
}
