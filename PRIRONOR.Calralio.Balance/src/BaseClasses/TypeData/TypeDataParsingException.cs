/*
 * Reports a failure to read the type data file, carrying the line number where it happened
 * alongside the usual message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    [Serializable]
    public class TypeDataParsingException : Exception
    {
        /// <summary>
        /// One-based, with blank lines counted.
        /// </summary>
        public int LineNumber { get; }

        public TypeDataParsingException(int lineNumber)
        {
            LineNumber = lineNumber;
        }

        public TypeDataParsingException(string message, int lineNumber) : base(message)
        {
            LineNumber = lineNumber;
        }

        public TypeDataParsingException(string message, Exception inner, int lineNumber) : base(message, inner)
        {
            LineNumber = lineNumber;
        }

        protected TypeDataParsingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
