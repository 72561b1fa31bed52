using System;
using System.Runtime.CompilerServices;

namespace PRIRONOR.Calralio.Logging
{
    /// <summary>
    /// The logger library classes create with <c>new Logger()</c>. It asks LoggerLocator for the
    /// application's logger on its first message after a delegate is set, so a logger held in a
    /// static field still logs through a delegate set later. Each method makes exactly one call
    /// into that logger, which may look up its caller on the stack.
    /// </summary>
    public class Logger : ILogger
    {
        private ILogger _logger;

        private ILogger Target
        {
            get { return _logger ?? (_logger = LoggerLocator.GetLogger()) ?? NullLogger.Instance; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Debug(object message)
        {
            Target.Debug(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Debug(object message, Exception exception)
        {
            Target.Debug(message, exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Info(object message)
        {
            Target.Info(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Info(object message, Exception exception)
        {
            Target.Info(message, exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Warn(object message)
        {
            Target.Warn(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Warn(object message, Exception exception)
        {
            Target.Warn(message, exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Error(object message)
        {
            Target.Error(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Error(object message, Exception exception)
        {
            Target.Error(message, exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fatal(object message)
        {
            Target.Fatal(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fatal(object message, Exception exception)
        {
            Target.Fatal(message, exception);
        }

        /// <summary>
        /// Used while no delegate is set: drops every message.
        /// </summary>
        private class NullLogger : ILogger
        {
            public static readonly NullLogger Instance = new NullLogger();

            public void Debug(object message) { }
            public void Debug(object message, Exception exception) { }
            public void Info(object message) { }
            public void Info(object message, Exception exception) { }
            public void Warn(object message) { }
            public void Warn(object message, Exception exception) { }
            public void Error(object message) { }
            public void Error(object message, Exception exception) { }
            public void Fatal(object message) { }
            public void Fatal(object message, Exception exception) { }
        }
    }
}
