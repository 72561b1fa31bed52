/*
 * Reads the firmware history from the instrument over a SICS client and turns each response line
 * into a FirmwareHistoryItem. ReadHistoryAsync empties the item list, then runs a list-read
 * command with CommandIdRequestCode. That command calls ProcessNewItem for each received line. A
 * line that does not match the expected shape is logged and skipped, so it drops only that entry.
 * Syntax errors and failed commands become InvalidOperationException with user-facing texts.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory
{
    /// <summary>
    ///     Provides functionality to read, and manage firmware history.
    /// </summary>
    public class FirmwareHistoryProvider : Sics.Balance.FirmwareHistoryProvider
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets or sets the command id.
        /// </summary>
        public string CommandIdRequestCode { get; set; }

        ///<summary>
        ///     Initializes a new instance of the <see cref="FirmwareHistoryProvider"/> class.
        ///</summary>
        ///<param name="sicsClient">An implementation of a SICS client.</param>
        public FirmwareHistoryProvider(ISicsClient sicsClient) : base(sicsClient)    
        {
        }

        /// <summary>
        ///     Clears and reads the firmware history.
        /// </summary>
        /// <returns></returns>
        public override async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Cleared first so that a repeated read does not append to the previous result.
            HistoryItems.Clear();

            try
            {
                // This class's constructor does not assign CommandIdRequestCode, so whatever value
                // it holds at this point is passed to the command as is.
                var cmdList = new ListReadCommand(_sicsClient, ProcessNewItem, CommandIdRequestCode);
                await cmdList.ExecuteAsync(cancellationToken, transparent: true);
            }
            catch (SyntaxErrorException e)
            {
                // A syntax error is reported as the function not being supported by the firmware;
                // the original exception is kept as the inner exception.
                throw new InvalidOperationException(Text.FunctionNotSupportedByFirmware, e);
            }
            catch (CommandFailedException)
            {
                // A failed command is reported as an empty history, and the original exception is
                // not attached.
                throw new InvalidOperationException(Text.TheSwHistoryIsEmptyAndCannotBeDisplayed);
            }
        }

        protected override void ProcessNewItem(IReadOnlyList<string> data)
        {
            // A line whose first field is A adds nothing; only the first field is checked here,
            // not the field count.
            if (data[0] == "A")
            {
                return;
            }

            // Exactly two fields are expected, the second holding all values separated by spaces.
            if (data.Count != 2)
            {
                Logger.Error("Wrong data count: " + data.Count);
                Logger.Error(string.Join(",", data));
                return;
            }

            // Split the string into an array
            string[] dataArray = data[1].Split(' ');
            // Five space-separated values are the minimum: name, software ID, version, date and
            // time.
            if (dataArray.Length < 5)
            {
                Logger.Error("Wrong value count: " + dataArray.Length);
                Logger.Error(data[1]);
                return;
            }

            var historyItem = new FirmwareHistoryItem
            {
                Name = dataArray[0],
                SoftwareId = dataArray[1],
                Version = dataArray[2]
            };

            // Combine the remaining parts into the user
            historyItem.User = string.Empty;

            // Any values after the fifth form the user name. They are joined with no separator, so
            // tokens ab and cd become abcd.
            if (dataArray.Length > 5)
            {
                historyItem.User = string.Join(string.Empty, dataArray, 5, dataArray.Length - 5);
            }

            // Calculate the timestamp
            if (DateTime.TryParseExact(
                dataArray[3] + " " + dataArray[4],
                "dd.MM.yyyy HH:mm",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out DateTime timestamp))
            {
                // Date and time arrive as two tokens joined with a space and must match
                // day.month.four-digit-year and 24-hour hours:minutes in the invariant culture;
                // seconds are zero.
                historyItem.Timestamp = timestamp;
            }
            else
            {
                // An unparsable timestamp drops the whole entry after logging, so no item with a
                // default time is added.
                Logger.Error("Parse Error (Timestamp):" + dataArray[3] + " " + dataArray[4]);
                return;
            }

            // Reached only after every check has passed.
            HistoryItems.Add(historyItem);
        }
    }
}
