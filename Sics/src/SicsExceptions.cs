using System;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// The balance answered a command with a status that reports a failure (e.g. "I": not
    /// executable now, "L": wrong parameter), or a command's handler rejected the answer.
    /// </summary>
    [Serializable]
    public class CommandFailedException : Exception
    {
        public CommandFailedException(Response response, string message)
            : base(message)
        {
            Response = response;
        }

        /// <summary>
        /// The answer line that failed the command.
        /// </summary>
        public Response Response { get; }

        /// <summary>
        /// The failure of an answer with a status other than "A"/"B": its message is the balance's error code when the
        /// answer carries one (the second field, or the third of a longer answer, e.g. "E 1"), else "Command failed
        /// with status X". The callers tell the errors apart by that message.
        /// </summary>
        public static CommandFailedException FromResponse(Response response)
        {
            var data = response.Data;
            string message = data.Count < 2 ? "Command failed with status " + data[0] : data.Count > 2 ? data[2] : data[1];
            return new CommandFailedException(response, message);
        }
    }

    /// <summary>
    /// An answer line that cannot be read as the command expects it.
    /// </summary>
    [Serializable]
    public class ResponseParsingException : Exception
    {
        public ResponseParsingException()
            : base("The response of the balance could not be parsed.")
        {
        }

        public ResponseParsingException(string message)
            : base(message)
        {
        }

        public ResponseParsingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The balance answered "ES": it does not know the command.
    /// </summary>
    [Serializable]
    public class SyntaxErrorException : Exception
    {
        public SyntaxErrorException(string command)
            : base("The balance does not know the command '" + command + "'.")
        {
        }
    }

    /// <summary>
    /// The balance answered "EL": the command cannot be carried out in its present state or with
    /// these arguments.
    /// </summary>
    [Serializable]
    public class LogicErrorException : Exception
    {
        public LogicErrorException(string command)
            : base("The balance cannot carry out the command '" + command + "'.")
        {
        }
    }
}
