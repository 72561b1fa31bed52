/*
 * Reads the balance's firmware history through two list-read commands and turns each returned
 * record into a FirmwareHistoryItem. Each record's text is split on spaces and read backwards from
 * its date and time. The token before the date is the version, the one before that is the software
 * id, and everything earlier is the name. A preceding Test word is folded into the version or the
 * id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory
{
    public class FirmwareHistoryProvider: PRIRONOR.Calralio.Sics.Balance.FirmwareHistoryProvider
    {
        public FirmwareHistoryProvider(ISicsClient sicsClient) 
            :base (sicsClient)
        {
        }

        public override async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Items from earlier reads are dropped first, and the first list's items are added
            // before the second command runs.
            HistoryItems.Clear();

            try
            {
                await new ListReadCommand(_sicsClient, ProcessNewItem, "XM0006").ExecuteAsync(cancellationToken);
                await new ListReadCommand(_sicsClient, ProcessNewItem, "XU0004").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException e)
            {
                // A syntax error ends the read quietly, keeping any items already added.
                new Logger().Error(e);
                return;
            }
            catch (CommandFailedException e)
            {
                // A failed command becomes InvalidOperationException, which the activity passes
                // through without wrapping.
                throw new InvalidOperationException(Text.TheSwHistoryIsEmptyAndCannotBeDisplayed);
            }
        }

        protected override void ProcessNewItem(IReadOnlyList<string> data)
        {
            // Records whose first field is A are skipped.
            if (data[0] == "A")
            {
                return;
            }

            if (data.Count != 2) // [1]="013 20.09.17 05:42:44 1.0.0.1 DlcModule - Test"
            {
                // Any record without exactly two fields cannot be parsed.
                throw new ResponseParsingException();
            }

            var split = data[1].Split(' ');

            var item = new FirmwareHistoryItem();

            //Get index of Date/Time
            int index = -1;
            bool alternativeTime = false;
            // Scans every token after the first and keeps the last match. A match is either a time
            // token whose previous token holds a dot, or a combined day/time token holding both a
            // slash and a dot.
            for (int i = 1; i < split.Length; i++)
            {
                if (split[i].Contains(":"))
                {
                    if (split[i - 1].Contains("."))
                    {
                        index = i;
                    }

                    if (split[i].Contains("/") && split[i].Contains("."))
                    {
                        index = i;
                        alternativeTime = true;
                    }
                }
            }

            if (index > -1)
            {
                // Both forms yield day.month.year and hours:minutes. Seconds are dropped, and the
                // two-digit year is expanded by the invariant calendar.
                string[] dayAndTime = alternativeTime ? split[index].Split('/') : new[] { split[index - 1], split[index] };
                string[] day = dayAndTime[0].Split('.');
                string[] time = dayAndTime[1].Split(':');
                item.Timestamp = new DateTime(CultureInfo.InvariantCulture.Calendar.ToFourDigitYear(int.Parse(day[2])), int.Parse(day[1]), int.Parse(day[0]),
                                                int.Parse(time[0]), int.Parse(time[1]), 0);
                //next index is for Version
                if (!alternativeTime)
                    index--;

                //Go to beginning
                index--;
            }
            else
            {
                //No Date/Time, go to beginning
                for (int i = split.Length - 1; i > 0; i--)
                {
                    if (split[i].Contains(".")) // [6]="1.0.0.1"
                    {
                        index = i;
                    }
                }
            }

            //Version at end
            item.Version = split[index].Trim();

            // Index must be above 2 so that, after Test is taken, positions remain for a software
            // id and a name.
            if (index > 2 && Regex.IsMatch(split[index - 1], @"\bTest\b")) //[5]="Test"
            {
                index--;
                item.Version = item.Version.Insert(0, split[index].Trim() + " ");
            }

            //SoftwareID
            index--;
            if (index > 0)
            {
                // In the example, index 1 gives SoftwareId "013". At index 0 or below, the
                // single-space default is kept.
                item.SoftwareId = split[index].Trim();
                if (index > 1 && Regex.IsMatch(split[index - 1], @"\bTest\b")) //[5]="Test"
                {
                    index--;
                    item.SoftwareId = item.SoftwareId.Insert(0, split[index].Trim() + " ");
                }
            }

            // [0]="013", // [1]="20.09.17", [2]="05:42:44", [3]="1.0.0.1", [4]="DlcModule", [5]="-", [6]="Test"
            item.Name = string.Join(" ", split, 0, index > 0 ? index : 1); //[4]="DlcModule" + [5]="-" + [6]="Test"
    
            // Name has already joined every token before the software id, with at least the first
            // token, so the example gives "DlcModule".
            HistoryItems.Add(item);
        }
    }
}
