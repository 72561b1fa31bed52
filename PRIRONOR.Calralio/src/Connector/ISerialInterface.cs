using System;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Represents the serial interface of a device (unchecked).
    /// </summary>
    public interface ISerialInterface : IDisposable
    {
        /// <summary>
        /// Name of the interface.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// True after Open until Close.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Opens the serial interface.
        /// </summary>
        Task Open();

        /// <summary>
        /// Closes the serial interface.
        /// </summary>
        Task Close();

        /// <summary>
        /// Read serial input.
        /// </summary>
        /// <param name="buffer">The buffer to put the incoming data bytes in.</param>
        /// <returns>The number of incoming bytes.</returns>
        int Read(byte[] buffer);

        /// <summary>
        /// Write to serial interface.
        /// </summary>
        /// <param name="buffer">The outgoing data bytes.</param>
        Task WriteAsync(byte[] buffer, object options = null);
    }
}
