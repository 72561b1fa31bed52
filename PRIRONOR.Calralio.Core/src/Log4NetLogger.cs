/*
 * Adapts log4net to the program's ILogger interface. A static constructor configures the root
 * logger once, before first use, so every level goes to the console and to an encrypting,
 * size-rolled file under the user's application-data folder. Each instance creates its log4net
 * logger lazily on its first call. It names that logger after a type found on the call stack at
 * that moment and reuses it afterwards. All 35 public methods repeat the same check, setup and
 * forward.
 */
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using System;
using System.Diagnostics;
using System.IO;
using PRIRONOR.Calralio.Encryption;

namespace PRIRONOR.Calralio.Core
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
    public class Log4NetLogger : ILogger
    {
        private log4net.ILog _log;

        /// <summary>
        /// Runs once per application domain; the console layout shows the date, the padded level
        /// and the message.
        /// </summary>
        static Log4NetLogger()
        {
            log4net.Appender.ConsoleAppender consoleAppender = new log4net.Appender.ConsoleAppender();
            log4net.Layout.PatternLayout consoleLayout = new log4net.Layout.PatternLayout();
            consoleLayout.ConversionPattern = "%date %-5level: %message%newline";
            consoleLayout.ActivateOptions();
            consoleAppender.Layout = consoleLayout;
            consoleAppender.ActivateOptions();

            // The log file sits in a fixed subfolder of the current user's roaming
            // application-data folder.
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Logs\Log.txt");

            // Rolls by size: at 5000000 bytes the file becomes a numbered backup and a new one
            // starts, with at most 20 backups kept. StaticLogFileName keeps the active file's name
            // fixed.
            var rollingFileAppender = new EncryptingRollingFileAppender
            {
                File = logPath,
                AppendToFile = true,
                MaxSizeRollBackups = 20,
                MaximumFileSize = "5000000",
                RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Size,
                StaticLogFileName = true
            };

            log4net.Layout.PatternLayout rollingFileLayout = new log4net.Layout.PatternLayout();
            // The file pattern adds the thread, logger name and nested diagnostic context to each
            // line, which is then encrypted.
            rollingFileLayout.ConversionPattern = "%date [%thread] %-5level %logger [%ndc] - %message%newline";
            rollingFileLayout.ActivateOptions();
            rollingFileAppender.Layout = rollingFileLayout;
            // ActivateOptions comes after the layout is assigned, because it applies the settings
            // and opens the file.
            rollingFileAppender.ActivateOptions();

            // The appenders go on the root, so every logger obtained through LogManager inherits
            // both outputs.
            log4net.Repository.Hierarchy.Hierarchy hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.AddAppender(consoleAppender);

            hierarchy.Root.AddAppender(rollingFileAppender);

            hierarchy.Root.Level = log4net.Core.Level.All;
            // Level.All lets every message through, and marking the hierarchy as configured stops
            // log4net from treating it as unconfigured.
            hierarchy.Configured = true;
        }

        private void SetupLogger()
        {
            // Frame 0 is this method and frame 1 is the logging method that called it, so frame 3
            // is two calls above that. The logger is named after that method's declaring type.
            var type = new StackFrame(3).GetMethod().DeclaringType;
            if (type != null && type.IsNested)
            {
                // Nested types log under their immediate outer type, one level up only.
                type = type.DeclaringType;
            }
            // The name is fixed from here on: later calls from other types still log under this
            // one.
            _log = log4net.LogManager.GetLogger(type);
        }

        public void Debug(object message)
        {
            // Every public method calls SetupLogger directly, so the frame counting there works
            // whichever method is called first.
            if (_log == null)
            {
                SetupLogger();
            }
            // The null-conditional call skips logging if no logger was obtained.
            _log?.Debug(message);
        }
        public void Debug(object message, Exception exception)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Debug(message, exception);
        }
        /// <summary>
        /// Format overloads pass their arguments straight to log4net, which formats only when the
        /// level is enabled.
        /// </summary>
        public void DebugFormat(string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.DebugFormat(format, args);
        }
        public void DebugFormat(string format, object arg0)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.DebugFormat(format, arg0);
        }
        public void DebugFormat(string format, object arg0, object arg1)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.DebugFormat(format, arg0, arg1);
        }
        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.DebugFormat(format, arg0, arg1, arg2);
        }
        /// <summary>
        /// The provider controls culture-specific formatting of numbers and dates.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.DebugFormat(provider, format, args);
        }
        /// <summary>
        /// The Info methods follow the same lazy setup and forwarding as the Debug ones.
        /// </summary>
        public void Info(object message)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Info(message);
        }
        public void Info(object message, Exception exception)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Info(message, exception);
        }
        public void InfoFormat(string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.InfoFormat(format, args);
        }
        public void InfoFormat(string format, object arg0)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.InfoFormat(format, arg0);
        }
        public void InfoFormat(string format, object arg0, object arg1)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.InfoFormat(format, arg0, arg1);
        }
        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.InfoFormat(format, arg0, arg1, arg2);
        }
        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.InfoFormat(provider, format, args);
        }
        /// <summary>
        /// Warn messages take the same path; with the root level at All, none are filtered here.
        /// </summary>
        public void Warn(object message)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Warn(message);
        }
        public void Warn(object message, Exception exception)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Warn(message, exception);
        }
        public void WarnFormat(string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.WarnFormat(format, args);
        }
        public void WarnFormat(string format, object arg0)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.WarnFormat(format, arg0);
        }
        public void WarnFormat(string format, object arg0, object arg1)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.WarnFormat(format, arg0, arg1);
        }
        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.WarnFormat(format, arg0, arg1, arg2);
        }
        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.WarnFormat(provider, format, args);
        }
        /// <summary>
        /// Error overloads that take an exception pass it on, so the appenders can print its stack
        /// trace.
        /// </summary>
        public void Error(object message)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Error(message);
        }
        public void Error(object message, Exception exception)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Error(message, exception);
        }
        public void ErrorFormat(string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.ErrorFormat(format, args);
        }
        public void ErrorFormat(string format, object arg0)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.ErrorFormat(format, arg0);
        }
        public void ErrorFormat(string format, object arg0, object arg1)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.ErrorFormat(format, arg0, arg1);
        }
        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.ErrorFormat(format, arg0, arg1, arg2);
        }
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.ErrorFormat(provider, format, args);
        }
        /// <summary>
        /// Fatal is the highest level and is forwarded the same way as every other level.
        /// </summary>
        public void Fatal(object message)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Fatal(message);
        }
        public void Fatal(object message, Exception exception)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.Fatal(message, exception);
        }
        public void FatalFormat(string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.FatalFormat(format, args);
        }
        public void FatalFormat(string format, object arg0)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.FatalFormat(format, arg0);
        }
        public void FatalFormat(string format, object arg0, object arg1)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.FatalFormat(format, arg0, arg1);
        }
        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.FatalFormat(format, arg0, arg1, arg2);
        }
        /// <summary>
        /// Last overload; it too sets up the logger if it makes the first call on this instance.
        /// </summary>
        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_log == null)
            {
                SetupLogger();
            }
            _log?.FatalFormat(provider, format, args);
        }

    }
}
