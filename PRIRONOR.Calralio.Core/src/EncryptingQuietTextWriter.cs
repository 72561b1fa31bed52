/*
 * Sits under the rolling file appender and encrypts each complete line before it is written. Text
 * collects across Write calls, and only lines ended by a newline are flushed, each with a fresh
 * newline.
 */
using log4net.Core;
using log4net.Util;
using PRIRONOR.Calralio.Encryption;
using System;
using System.IO;

namespace PRIRONOR.Calralio.Core
{
    internal class EncryptingQuietTextWriter : CountingQuietTextWriter
    {
        /// <summary>
        /// Holds the text after the last newline until the rest of its line arrives.
        /// </summary>
        private string _lineBuffer = "";

        public EncryptingQuietTextWriter(TextWriter writer, IErrorHandler errorHandler) : base(writer, errorHandler)
        {
        }

        public override void Write(char value)
        {
            _lineBuffer += value;
            ProcessLineBuffer();
        }

        public override void Write(char[] buffer, int index, int count)
        {
            _lineBuffer += new string(buffer, index, count);
            ProcessLineBuffer();
        }

        public override void Write(string value)
        {
            _lineBuffer += value;
            ProcessLineBuffer();
        }

        private void ProcessLineBuffer()
        {
            var lineEndIndex = _lineBuffer.IndexOf(Environment.NewLine, StringComparison.Ordinal);
            while (lineEndIndex >= 0)
            {
                var line = _lineBuffer.Substring(0, lineEndIndex);
                // Cuts past the line plus two characters, the length of a Windows line break. For
                // "ab\r\ncd" it writes the encrypted "ab" and keeps "cd".
                _lineBuffer = _lineBuffer.Substring(lineEndIndex + 2);
                var encryptedLine = line.EncryptString();
                base.Write(encryptedLine + Environment.NewLine);
                lineEndIndex = _lineBuffer.IndexOf(Environment.NewLine, StringComparison.Ordinal);
            }
        }
    }
}
