/*
 * Rolling file appender that swaps in the line-encrypting writer whenever it opens a log file.
 */
using log4net.Appender;
using log4net.Layout;
using System.IO;

namespace PRIRONOR.Calralio.Core
{
    public class EncryptingRollingFileAppender : RollingFileAppender
    {
        protected override void SetQWForFiles(TextWriter writer)
        {
            QuietWriter = new EncryptingQuietTextWriter(writer, ErrorHandler);
        }
    }
}
