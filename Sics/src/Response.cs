using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// One answer line of the balance: the response code (its first token, e.g. "I14" or "S") and
    /// the fields after it, the status first (e.g. "A", "B", "S"). A field in double quotes may
    /// hold blanks; a doubled quote inside it stands for one quote.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// A line made of the response code and the fields.
        /// </summary>
        public Response(string responseCode, IReadOnlyList<string> data)
            : this(string.Join(" ", new[] { responseCode }.Concat(data)), responseCode, data)
        {
        }

        private Response(string line, string responseCode, IReadOnlyList<string> data)
        {
            Line = line;
            ResponseCode = responseCode;
            Data = data;
        }

        public string ResponseCode { get; }

        public IReadOnlyList<string> Data { get; }

        /// <summary>
        /// The line as received, without its line end.
        /// </summary>
        public string Line { get; }

        /// <summary>
        /// Splits a line into its tokens. Without quote parsing every blank separates, and quotes
        /// stay part of the token.
        /// </summary>
        public static Response Parse(string line, bool parseQuotes = true)
        {
            var tokens = new List<string>();
            var token = new StringBuilder();
            bool inQuotes = false;
            bool hasToken = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (parseQuotes && c == '"')
                {
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        token.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                        hasToken = true;
                    }
                }
                else if (c == ' ' && !inQuotes)
                {
                    if (hasToken)
                    {
                        tokens.Add(token.ToString());
                        token.Clear();
                        hasToken = false;
                    }
                }
                else
                {
                    token.Append(c);
                    hasToken = true;
                }
            }

            if (hasToken)
            {
                tokens.Add(token.ToString());
            }

            string responseCode = tokens.Count > 0 ? tokens[0] : string.Empty;
            if (tokens.Count > 0)
            {
                tokens.RemoveAt(0);
            }

            return new Response(line, responseCode, tokens);
        }

        public override string ToString()
        {
            return Line;
        }
    }
}
