using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// A command that can be run through a <see cref="ISicsClient"/>.
    /// </summary>
    public interface ISicsCommand
    {
        int TimeoutMs { get; set; }

        Task ExecuteAsync(CancellationToken cancellationToken, bool throwIfSicsError = true, bool useExecQueue = true,
            bool rethrowExeceptions = true, bool responseTimeCheck = true, bool parseResponse = true, bool discardData = false,
            bool waitForIdle = false, bool transparent = false, bool skipLgDefaultAnswer = false);
    }

    /// <summary>
    /// One SICS command: the request line (request code and arguments) and the handling of the
    /// answer lines whose response code it accepts (by default its request code).
    /// </summary>
    public abstract class SicsCommand : ISicsCommand
    {
        public const int DefaultTimeoutMs = 10000;

        /// <summary>
        /// What an answer line leaves the command in: running waits for more lines, Error fails
        /// it, every other state ends it.
        /// </summary>
        public enum State
        {
            IsRunning,
            Completed,
            Success,
            Done,
            Error
        }

        private readonly StringBuilder _arguments = new StringBuilder();
        private readonly HashSet<string> _responseCodes;

        protected SicsCommand(ISicsClient sicsClient, string requestCode, IEnumerable<string> responseCodes = null)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            SicsProcessor = sicsClient;
            RequestCode = requestCode ?? string.Empty;
            var codes = responseCodes?.Where(code => code != null).ToList();
            _responseCodes = new HashSet<string>(codes != null && codes.Count > 0 ? codes : new List<string> { RequestCode });
        }

        /// <summary>
        /// The client the command is sent through.
        /// </summary>
        public ISicsClient SicsProcessor { get; }

        public string RequestCode { get; }

        public int TimeoutMs { get; set; } = DefaultTimeoutMs;

        /// <summary>
        /// The request line without its line end.
        /// </summary>
        public string CommandLine => RequestCode + _arguments;

        /// <summary>
        /// Appends an argument after a blank: a text in double quotes, a number in invariant
        /// notation.
        /// </summary>
        public SicsCommand AddArgument(object argument)
        {
            _arguments.Append(' ').Append(Format(argument));
            return this;
        }

        /// <summary>
        /// Appends the text as it is, blanks included, e.g. " -1" or " 05 03 2024".
        /// </summary>
        public SicsCommand AddArgumentNoQuotes(string text)
        {
            _arguments.Append(text);
            return this;
        }

        /// <summary>
        /// Sends the command and waits until its answer has ended it.
        /// </summary>
        /// <param name="cancellationToken">Cancels the wait; a later answer is then dropped.</param>
        /// <param name="throwIfSicsError">An error answer ("ES", "EL", "ET" or a failed status) throws; otherwise it only ends the command.</param>
        /// <param name="useExecQueue">Kept for the callers: every command waits for the one running on the line.</param>
        /// <param name="rethrowExeceptions">An exception from the command's own answer handling is thrown; otherwise it only ends the command.</param>
        /// <param name="responseTimeCheck">The timeout starts again with each answer line; otherwise it bounds the whole command.</param>
        /// <param name="parseResponse">Quoted fields are read as one; otherwise each blank separates.</param>
        /// <param name="discardData">Lines that came in before the command and were not yet taken are dropped before it is sent.</param>
        /// <param name="waitForIdle">Kept for the callers, as <paramref name="useExecQueue"/>.</param>
        /// <param name="transparent">Every line that comes in while the command runs is its answer, whatever its response code.</param>
        /// <param name="skipLgDefaultAnswer">The first answer line ends the command, also when it announces more lines.</param>
        /// <exception cref="TimeoutException">No answer came within <see cref="TimeoutMs"/>.</exception>
        /// <exception cref="Connector.ConnectorException">The line is not connected or was lost.</exception>
        public Task ExecuteAsync(CancellationToken cancellationToken, bool throwIfSicsError = true, bool useExecQueue = true,
            bool rethrowExeceptions = true, bool responseTimeCheck = true, bool parseResponse = true, bool discardData = false,
            bool waitForIdle = false, bool transparent = false, bool skipLgDefaultAnswer = false)
        {
            return SicsProcessor.ExecuteAsync(this, new ExecutionOptions
            {
                ThrowIfSicsError = throwIfSicsError,
                UseExecQueue = useExecQueue,
                RethrowExceptions = rethrowExeceptions,
                ResponseTimeCheck = responseTimeCheck,
                ParseResponse = parseResponse,
                DiscardData = discardData,
                WaitForIdle = waitForIdle,
                Transparent = transparent,
                SkipDefaultAnswer = skipLgDefaultAnswer
            }, cancellationToken);
        }

        /// <summary>
        /// Whether a line with this response code is an answer to the command.
        /// </summary>
        public bool AcceptsResponseCode(string responseCode)
        {
            return _responseCodes.Contains(responseCode);
        }

        /// <summary>
        /// Called by the processor for each answer line.
        /// </summary>
        internal State HandleResponse(Response response)
        {
            return OnNewResponse(response);
        }

        protected abstract State OnNewResponse(Response response);

        private static string Format(object argument)
        {
            switch (argument)
            {
                case null:
                    return "\"\"";
                case string text:
                    return "\"" + text.Replace("\"", "\"\"") + "\"";
                case bool flag:
                    return flag ? "1" : "0";
                case Enum value:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IFormattable number:
                    return number.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return argument.ToString();
            }
        }
    }
}
