/*
 * Replaces each logging event's message with its encrypted rendered text, then passes the event to
 * the attached appenders.
 */
using System.Reflection;
using log4net.Appender;
using log4net.Core;
using PRIRONOR.Calralio.Encryption;

namespace PRIRONOR.Calralio.Core
{
    public class EncryptingForwardingAppender : ForwardingAppender
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            // LoggingEventData is a struct read from a private field by reflection, so the edited
            // copy must be written back before forwarding.
            var data = (LoggingEventData)LoggingEventmDataFieldInfo.GetValue(loggingEvent);

            data.Message = loggingEvent.RenderedMessage.EncryptString();

            LoggingEventmDataFieldInfo.SetValue(loggingEvent, data);

            base.Append(loggingEvent);
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            // Sends each event of a batch through the single-event path, so every one is
            // encrypted.
            foreach (var loggingEvent in loggingEvents)
            {
                Append(loggingEvent);
            }
        }

        private static readonly FieldInfo LoggingEventmDataFieldInfo = typeof(LoggingEvent).GetField("m_data", BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
