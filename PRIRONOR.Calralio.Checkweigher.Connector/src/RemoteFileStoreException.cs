/*
 * Exception for remote file store failures, with the usual four constructors, one of which
 * restores an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Checkweigher
{
    [Serializable]
    public class RemoteFileStoreException : Exception
    {
        public RemoteFileStoreException()
        {
        }
        public RemoteFileStoreException(string message) : base(message)
        {
        }
        public RemoteFileStoreException(string message, Exception inner) : base(message, inner)
        {
        }
        protected RemoteFileStoreException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
