using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// Reads one value: the answer line with status "A" is turned into the result by a parser that
    /// gets its fields, the status first.
    /// </summary>
    public class SingleReadCommand<T> : SicsCommand
    {
        private readonly Func<IReadOnlyList<string>, T> _parse;
        private T _result;

        public SingleReadCommand(ISicsClient sicsClient, Func<IReadOnlyList<string>, T> parse, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, new[] { responseCode })
        {
            _parse = parse ?? throw new ArgumentNullException(nameof(parse));
        }

        /// <summary>
        /// Runs the command (see <see cref="SicsCommand.ExecuteAsync"/>) and returns the value read.
        /// </summary>
        public new async Task<T> ExecuteAsync(CancellationToken cancellationToken, bool throwIfSicsError = true, bool useExecQueue = true,
            bool rethrowExeceptions = true, bool responseTimeCheck = true, bool parseResponse = true, bool discardData = false,
            bool waitForIdle = false, bool transparent = false, bool skipLgDefaultAnswer = false)
        {
            _result = default(T);
            await base.ExecuteAsync(cancellationToken, throwIfSicsError, useExecQueue, rethrowExeceptions, responseTimeCheck,
                parseResponse, discardData, waitForIdle, transparent, skipLgDefaultAnswer).ConfigureAwait(false);
            return _result;
        }

        protected override State OnNewResponse(Response response)
        {
            if (response.Data.Count < 1)
            {
                throw new ResponseParsingException("Response without status: " + response.Line);
            }

            if (response.Data[0] != "A")
            {
                throw CommandFailedException.FromResponse(response);
            }

            _result = _parse(response.Data);
            return State.Completed;
        }
    }

    /// <summary>
    /// Reads the first field after the status as text, e.g. "I4 A "0123456789"".
    /// </summary>
    public class SingleStringReadCommand : SingleReadCommand<string>
    {
        public SingleStringReadCommand(ISicsClient sicsClient, string requestCode, string responseCode = null)
            : base(sicsClient, data => Field(data, 1), requestCode, responseCode)
        {
        }

        internal static string Field(IReadOnlyList<string> data, int index)
        {
            if (data.Count <= index)
            {
                throw new ResponseParsingException();
            }

            return data[index];
        }
    }

    /// <summary>
    /// Reads the first field after the status as an integer.
    /// </summary>
    public class SingleIntReadCommand : SingleReadCommand<int>
    {
        public SingleIntReadCommand(ISicsClient sicsClient, string requestCode, string responseCode = null)
            : base(sicsClient, data => ParseNumber(data, 1, text => int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture)), requestCode, responseCode)
        {
        }

        internal static TNumber ParseNumber<TNumber>(IReadOnlyList<string> data, int index, Func<string, TNumber> parse)
        {
            string text = SingleStringReadCommand.Field(data, index);
            try
            {
                return parse(text);
            }
            catch (FormatException e)
            {
                throw new ResponseParsingException("Not a number: " + text, e);
            }
            catch (OverflowException e)
            {
                throw new ResponseParsingException("Number out of range: " + text, e);
            }
        }
    }

    /// <summary>
    /// Reads the first field after the status as a decimal number.
    /// </summary>
    public class SingleDecimalReadCommand : SingleReadCommand<decimal>
    {
        public SingleDecimalReadCommand(ISicsClient sicsClient, string requestCode, string responseCode = null)
            : this(sicsClient, requestCode, responseCode, 1)
        {
        }

        protected SingleDecimalReadCommand(ISicsClient sicsClient, string requestCode, string responseCode, int field)
            : base(sicsClient, data => SingleIntReadCommand.ParseNumber(data, field,
                text => decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture)), requestCode, responseCode)
        {
        }
    }

    /// <summary>
    /// Reads the second field after the status as a decimal number, e.g. "XP1801 A 26 0.5".
    /// </summary>
    public class SingleDecimalReadCommandSecondValue : SingleDecimalReadCommand
    {
        public SingleDecimalReadCommandSecondValue(ISicsClient sicsClient, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, responseCode, 2)
        {
        }
    }
}
