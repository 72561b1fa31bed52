/*
 * A logging sink with only a Debug level, taking any message object and optionally an exception.
 */
using System;

namespace ServiceInterface
{
    public interface ILogger
    {
        void Debug(object message);
        void Debug(object message, Exception exception);
    }
}
