using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace PRIRONOR.Calralio.Sics.FirmwareUpdater
{
    /// <summary>
    /// A firmware image in Motorola S-record form: the header (S0) names the hardware it is for,
    /// the data records follow, a termination record ends it.
    /// </summary>
    public class SRecordFile
    {
        public SRecordFile(string hardwareId, IReadOnlyList<string> records)
        {
            HardwareId = hardwareId;
            Records = records;
        }

        /// <summary>
        /// The text of the S0 header record, or null when the file has none.
        /// </summary>
        public string HardwareId { get; }

        /// <summary>
        /// The data and termination records (S1 to S9) in file order, as text.
        /// </summary>
        public IReadOnlyList<string> Records { get; }
    }

    /// <summary>
    /// Reads S-record files and checks every record's length and checksum.
    /// </summary>
    public static class SRecordFileLoader
    {
        /// <exception cref="FormatException">A line is no valid S-record.</exception>
        public static SRecordFile Load(string fileName)
        {
            string hardwareId = null;
            var records = new List<string>();
            int lineNumber = 0;
            foreach (string line in File.ReadLines(fileName).Select(l => l.Trim()))
            {
                lineNumber++;
                if (line.Length == 0)
                {
                    continue;
                }

                byte[] bytes = Decode(line, lineNumber);
                if (line[1] == '0')
                {
                    // Count byte, two address bytes, the text, the checksum byte.
                    hardwareId = Encoding.ASCII.GetString(bytes, 3, bytes.Length - 4).TrimEnd('\0', ' ');
                }
                else
                {
                    records.Add(line);
                }
            }

            return new SRecordFile(hardwareId, records);
        }

        private static byte[] Decode(string line, int lineNumber)
        {
            if (line.Length < 10 || line[0] != 'S' || !char.IsDigit(line[1]) || line.Length % 2 != 0)
            {
                throw new FormatException("Line " + lineNumber + " is no S-record.");
            }

            var bytes = new byte[(line.Length - 2) / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(line.Substring(2 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    throw new FormatException("Line " + lineNumber + " holds no hexadecimal data.");
                }
            }

            if (bytes[0] != bytes.Length - 1)
            {
                throw new FormatException("The length of record " + lineNumber + " is wrong.");
            }

            int sum = bytes.Take(bytes.Length - 1).Sum(b => b);
            if ((byte)~sum != bytes[bytes.Length - 1])
            {
                throw new FormatException("The checksum of record " + lineNumber + " is wrong.");
            }

            return bytes;
        }
    }
}
