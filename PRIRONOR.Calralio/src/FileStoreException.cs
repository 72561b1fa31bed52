using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Thrown when the file store cannot read or write a file.
    /// </summary>
    [Serializable]
    public class FileStoreException : Exception
    {
        public FileStoreException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FileStoreException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Thrown when the file asked for is not in the file store.
    /// </summary>
    [Serializable]
    public class FileStoreFileNotFoundException : FileStoreException
    {
        public FileStoreFileNotFoundException(string message)
            : base(message, null)
        {
        }

        public FileStoreFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FileStoreFileNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
