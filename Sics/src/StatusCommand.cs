using System.Collections.Generic;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// A command whose answer is a status: "A" ends it, "B" announces more lines, "C" (waiting for
    /// the operator) reports an error that a stepped command may take as its end, any other status
    /// ("I" not executable now, "L" wrong parameter, ...) fails it.
    /// </summary>
    public class StatusCommand : SicsCommand
    {
        public StatusCommand(ISicsClient sicsClient, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, new[] { responseCode })
        {
        }

        /// <summary>
        /// A command that accepts answers with any of the response codes.
        /// </summary>
        public StatusCommand(ISicsClient sicsClient, string requestCode, IEnumerable<string> responseCodes, int timeoutMs = DefaultTimeoutMs)
            : base(sicsClient, requestCode, responseCodes)
        {
            TimeoutMs = timeoutMs;
        }

        protected override State OnNewResponse(Response response)
        {
            if (response.Data.Count < 1)
            {
                throw new ResponseParsingException("Response without status: " + response.Line);
            }

            switch (response.Data[0])
            {
                case "A":
                    return State.Completed;
                case "B":
                    return State.IsRunning;
                case "C":
                    return State.Error;
                default:
                    throw CommandFailedException.FromResponse(response);
            }
        }
    }

    /// <summary>
    /// A status command whose answer lines (e.g. the "B" lines of a list) are each handed to a
    /// callback, the status first.
    /// </summary>
    public class ListReadCommand : StatusCommand
    {
        public delegate void ProcessNewItemDelegate(IReadOnlyList<string> data);

        private readonly ProcessNewItemDelegate _processNewItem;

        public ListReadCommand(ISicsClient sicsClient, ProcessNewItemDelegate processNewItem, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, responseCode)
        {
            _processNewItem = processNewItem ?? throw new System.ArgumentNullException(nameof(processNewItem));
        }

        /// <summary>
        /// A failed status fails the command before the callback sees the line.
        /// </summary>
        protected override State OnNewResponse(Response response)
        {
            var state = base.OnNewResponse(response);
            _processNewItem(response.Data);
            return state;
        }
    }

    /// <summary>
    /// The restart command "XP0400": the balance starts anew and announces itself with "I4".
    /// </summary>
    public class Xp0400Command : StatusCommand
    {
        public Xp0400Command(ISicsClient sicsClient)
            : base(sicsClient, "XP0400", "I4")
        {
        }
    }

    /// <summary>
    /// A raw command line, e.g. one line of a configuration list: its first token is the request
    /// code, and its answer is a status as for <see cref="StatusCommand"/>.
    /// </summary>
    public class TextCommand : StatusCommand
    {
        public TextCommand(ISicsClient sicsClient, string commandText)
            : base(sicsClient, FirstToken(commandText))
        {
            AddArgumentNoQuotes(commandText.Substring(RequestCode.Length));
        }

        private static string FirstToken(string commandText)
        {
            if (commandText == null)
            {
                throw new System.ArgumentNullException(nameof(commandText));
            }

            string trimmed = commandText.TrimStart();
            int blank = trimmed.IndexOf(' ');
            return blank < 0 ? trimmed : trimmed.Substring(0, blank);
        }
    }
}
