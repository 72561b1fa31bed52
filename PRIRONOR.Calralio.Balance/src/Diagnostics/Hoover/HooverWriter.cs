using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// defining the behavior of the hoover writer
    /// </summary>
    public class HooverWriter
    {
        private Stream _streamer;
        private BinaryWriter _writer;
        private string _fullPath;
        private string _fileName;
        private readonly IHooverSettings _settings;
        private StringBuilder _encryptedData;
        private bool _encrypt;

        /// <summary>
        /// constructor
        /// setup hoover path with settings
        /// </summary>
        /// <param name="settings">current hoover settings</param>
        public HooverWriter(IHooverSettings settings)
        {
            _settings = settings;
            // Path is read once here, so later changes to the settings do not move the output
            // file.
            _fullPath = settings.Path + "\\";
        }

        /// <summary>
        /// Open without file name uses current hoover settings to create filename.
        /// </summary>
        /// <returns>true if data file successfully opened for writing</returns>
        public bool Open()
        {
           
            _fileName = string.Empty;

            string sn = _settings.SerialNumber;
            // A slash would be read as a directory separator inside the file name.
            var balanceName = _settings.BalanceName.Replace("/", "-");
            string laboratory = "";
            var now = System.DateTime.Now;
            string location = _settings.Room;
            var comment = _settings.Comment ?? "No comment";
            var shortDateString = $"{now.Year:0000}{now.Month:00}{now.Day:00}";
            var shortTimeString = $"{now.Hour:00}{now.Minute:00}{now.Second:00}";

            // laboratory is empty, so the name always starts with an underscore. Example:
            // BalanceName "XB/205", serial "1234", room "R12" and comment "test" give
            // _XB-205_1234_R12_test_yyyyMMdd_HHmmss.sh1 with local date and time. An empty comment
            // leaves two adjacent underscores.
            _fileName = $"{laboratory}_{balanceName}_{sn}_{location}_{comment}_{shortDateString}_{shortTimeString}.sh1";
            foreach (var c in Path.GetInvalidFileNameChars()) _fileName = _fileName.Replace(c, '-');
            _fileName = _fileName.Replace('\\', '-');
            // This creates any missing folders of the configured path. An existing directory is
            // left as it is.
            Directory.CreateDirectory(_fullPath);

            return Open(_fullPath + _fileName);
        }

        /// <summary>
        /// Open with file name
        /// </summary>
        /// <param name="fileName">data file name to be used</param>
        /// <returns>true if opened successfully</returns>
        public bool Open(string fileName)
        {
            // FileMode.Create replaces an existing file of the same name. Failures surface as
            // exceptions from FileStream, so this overload returns true or throws.
            _streamer = new FileStream(fileName, FileMode.Create);
            _writer = new BinaryWriter(_streamer);
            return true;
        }

        /// <summary>
        /// file is open: true or false
        /// </summary>
        /// <returns>true if file is open</returns>
        public bool IsFileOpen()
        {
            if (_streamer != null) return true;
            return false;
        }

        /// <summary>
        /// close the data file
        /// </summary>
        public void Close()
        {
            if (_writer != null)
            {
                // Flush comes before closing so buffered bytes reach the stream.
                _writer?.Flush();
                _writer?.Close();
                _streamer?.Close();
            }
        }

        /// <summary>
        /// stores a collection of strings to the file. Every line is stored as an own string. CR LF is automatically added after every line. 
        /// </summary>
        /// <param name="lines">collection of strings</param>
        /// <returns>the total length of all stored lines</returns>
        public int StoreTextlines(IReadOnlyList<string> lines)
        {

            int totalWritten = 0;
            if (!IsFileOpen()) return 0;

            foreach (var l in lines)
            {
                totalWritten += StoreTextlines(l);
            }

            return totalWritten; 
        }

        /// <summary>
        /// store lines without adding CRLF at the end
        /// </summary>
        /// <param name="line">text to store in data file</param>
        /// <returns>the number of characters stored</returns>
        public int StoreTextRaw(string line)
        {
            if (!IsFileOpen()) return 0;

            var enc = new UTF8Encoding();

            if (_encrypt)
            {
                // While encryption is on, text only collects in memory and reaches the file when
                // EncryptionOnOff(false) is called. The open-file check above still applies, so
                // nothing is buffered without an open file.
                _encryptedData.Append(line);
            }
            else
            {
                Write(enc.GetBytes(line));
            }

            return line.Length;
        }

        /// <summary>
        /// stores one string to the file. CR LF is automatically added after string.
        /// </summary>
        /// <param name="line">string to store in data file</param>
        /// <returns>the number of characters stored including an added CR LF</returns>
        public int StoreTextlines(string line)
        {
            if (!IsFileOpen()) return 0;
            
            string lineBreakString;
            // check if the line already contains a line feed
            if (line.Contains("\r") || line.Contains("\n"))
            {
                // Any CR or LF anywhere in the line suppresses the added CRLF. Example: "a\nb" is
                // stored as is and counts 3, while "abc" becomes "abc\r\n" and counts 5.
                lineBreakString = "";
            }
            else
            {
                lineBreakString = "\r\n";
            }

            var enc = new UTF8Encoding();
            if (_encrypt)
            {
                _encryptedData.Append(line + lineBreakString);
            }
            else
            {
                // Append CR LF
                Write(enc.GetBytes(line + lineBreakString));
            }

            // The count is in characters, not in UTF-8 bytes written.
            return line.Length + lineBreakString.Length;
        }

        /// <summary>
        /// writes a byte array to the disk
        /// </summary>
        /// <param name="data">write data</param>
        public void Write(byte[] data)
        {
            Write(data, 0, data.Length);
        }

        /// <summary>
        /// writes a byte value to a file
        /// </summary>
        /// <param name="data">byte value</param>
        public void Write(byte data)
        {
            byte[] valueArray = new byte[1];
            valueArray[0] = data;
            Write(valueArray, 0, valueArray.Length);
        }

        /// <summary>
        /// Writes a block of memory to a data streamer
        /// </summary>
        /// <param name="data">Data buffer</param>
        /// <param name="offset">Offset index inside the data buffer</param>
        /// <param name="len">Number of bytes to write</param>
        public void Write(byte[] data, int offset, int len)
        {
            _writer.Write(data, offset, len);
        }

        /// <summary>
        /// set to on to store all incoming data encrypted. Ok, that is not a strong encryption, but it will prevent most of the people
        /// to store and read the data.
        /// </summary>
        /// <param name="on">when on is true incomming data will be encrypted.</param>
        public void EncryptionOnOff(bool on)
        {
            _encrypt = on;
            if (_encrypt)
            {
                // Each switch-on starts a fresh buffer, so text buffered by an earlier switch-on
                // that was not flushed yet is discarded.
                _encryptedData = new StringBuilder();
            }
            else
            {
                // write encrypted data
                if (_encryptedData != null && _encryptedData.Length > 0)
                {
                    // _encrypt is already false at this point, so the marker line goes to the file
                    // unencrypted, directly before the blocks.
                    StoreTextlines("BeginData:");
                    var dataStr = _encryptedData.ToString();

                    int index = 0;
                    // The loop stops while at least one character remains, so the last block, even
                    // a full one, is handled below. Example: 20 characters give blocks at 0 and 8
                    // here, and the remaining 4 are padded. 16 characters give one block here and
                    // the second below.
                    for (; index + 8 < dataStr.Length; index += 8)
                    {
                        // Blocks are cut by character count from the buffered text, not by encoded
                        // bytes.
                        _writer.Write(TEA.TEA.Encrypt(dataStr.Substring(index, 8), ""));
                    }

                    if (index < dataStr.Length)
                    {
                        dataStr = dataStr.Substring(index, dataStr.Length - index); // the remaining data has at most 8 chars
                        // Example: 3 remaining characters plus 7 NULs give 10, of which the first
                        // 8 (3 characters and 5 NULs) are encrypted.
                        dataStr += "\0\0\0\0\0\0\0"; // so we need add "\0" but there we add 7 to guarantee the total of 8
                        _writer.Write(TEA.TEA.Encrypt(dataStr.Substring(0, 8), ""));
                    }

                    _encryptedData = null;
                }
            }
        }

    }
}
