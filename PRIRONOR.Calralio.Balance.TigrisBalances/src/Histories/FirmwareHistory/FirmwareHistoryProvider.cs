/*
 * Reads the firmware history over the Sics client from two lists, one after the other, into the
 * same HistoryItems collection. Each list row carries one text line, which ProcessNewItem splits
 * on spaces and reads from the right: an optional date and time, then the version, then an
 * optional software ID. All tokens before that form the name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.FirmwareHistory
{
    #region FirmwareHistoryProvider

    public class FirmwareHistoryProvider : Sics.Balance.FirmwareHistoryProvider
    {
        public FirmwareHistoryProvider(ISicsClient sicsClient)
          : base(sicsClient)
        {
        }

        public override async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Cleared first so that a repeated read does not add to earlier entries.
            HistoryItems.Clear();

            // A syntax error is logged and swallowed. Items already read are kept, and the second
            // list is skipped if the first read failed. A failed command becomes an
            // InvalidOperationException carrying the empty-history message.
            try
            {
                await new ListReadCommand(_sicsClient, ProcessNewItem, "XM0006").ExecuteAsync(cancellationToken);

                await new ListReadCommand(_sicsClient, ProcessNewItem, "XU0004").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException e)
            {
                new Logging.Logger().Error(e);
            }
            catch (CommandFailedException)
            {
                throw new InvalidOperationException(Text.TheSwHistoryIsEmptyAndCannotBeDisplayed);
            }
        }

        protected override void ProcessNewItem(IReadOnlyList<string> data)
        {
            if (data[0] == "A") return;

            if (data.Count != 2)
                throw new ResponseParsingException();

            var tokens = data[1].Split(new[] { ' ' });
            var firmwareHistoryItem = new FirmwareHistoryItem();
            var index = -1;
            var needSlash = false;

            // The timestamp is the last token holding a colon that either follows a dotted token,
            // for a separate date and time, or itself contains both a slash and a dot, for a date
            // and time joined by a slash.
            for (var i = 1; i < tokens.Length; i++)
            {
                if (tokens[i].Contains(":"))
                {
                    if (tokens[i - 1].Contains("."))
                        index = i;

                    if (tokens[i].Contains("/") && tokens[i].Contains("."))
                    {
                        index = i;
                        needSlash = true;
                    }
                }
            }

            // Date parts are read as day.month.year and time parts as hour:minute, with seconds
            // set to zero. Index then steps back to the version token: two tokens for a separate
            // date and time, one token for the joined form.
            if (index > -1)
            {
                var subtokens2 = needSlash ? tokens[index].Split(new[] { '/' }) : new[] { tokens[index - 1], tokens[index] };
                var subtokens3 = subtokens2[0].Split(new[] { '.' });
                var subtokens4 = subtokens2[1].Split(new[] { ':' });
                firmwareHistoryItem.Timestamp = new DateTime(int.Parse(subtokens3[2]/*year*/), int.Parse(subtokens3[1]/*month*/), int.Parse(subtokens3[0]/*day*/), int.Parse(subtokens4[0]/*hour*/),
                  int.Parse(subtokens4[1]/*minute*/), 0);
                if (!needSlash) index--;
                index--;
            }
            else
            {
                // Without a timestamp, the scan runs right to left and keeps overwriting index, so
                // it stops at the leftmost dotted token after the first token, which is taken as
                // the version.
                for (var i = tokens.Length - 1; i > 0; i--)
                {
                    if (tokens[i].Contains("."))
                        index = i;
                }
            }

            firmwareHistoryItem.Version = tokens[index].Trim();

            // A preceding token holding the whole word Test becomes part of the version, for
            // example Test 1.2.
            if (index > 2 && Regex.IsMatch(tokens[index - 1], @"\bTest\b"))
            {
                index--;
                firmwareHistoryItem.Version = firmwareHistoryItem.Version.Insert(0, tokens[index].Trim() + " ");
            }

            // The token before the version is the software ID, but only if it is not the first
            // token.
            index--;

            if (index > 0)
            {
                firmwareHistoryItem.SoftwareId = tokens[index].Trim();

                if (index > 1 && Regex.IsMatch(tokens[index - 1], @"\bTest\b"))
                {
                    index--;
                    firmwareHistoryItem.SoftwareId = firmwareHistoryItem.SoftwareId.Insert(0, tokens[index].Trim() + " ");
                }
            }

            // The name is every token before index, or just the first token when index is zero or
            // less. Example: Name Id 1.2 followed by a dotted date and the time 10:15 puts index
            // at 4 on the time, then gives version 1.2, software ID Id and name Name.
            firmwareHistoryItem.Name = string.Join(" ", tokens, 0, index > 0 ? index : 1);
            HistoryItems.Add(firmwareHistoryItem);
        }
    }
    #endregion FirmwareHistoryProvider
}
