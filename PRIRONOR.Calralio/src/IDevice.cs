using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Types of InteractionTrigger
    /// </summary>
    public enum InteractionTrigger
    {
        /// <summary>
        /// Called when device is connected
        /// </summary>
        Connected = 0,

        /// <summary>
        /// Called before device is disconnected
        /// </summary>
        Disconnecting = 1,
    }

    /// <summary>
    /// Represents a device being present or being attached to a port.
    /// </summary>
    /// <remarks>
    /// In PRIRONOR.Calralio, a <see cref="IDevice"/> is a logical term as opposed to physical device.
    /// Thus, the underlying physical device might have changed for this object.
    /// </remarks>
    public interface IDevice
    {
        /// <summary>
        /// Asynchronously gets the manufacturer name of the device.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task<string> GetManufacturerAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously gets the model name of the device.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task<string> GetModelNameAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously gets the serial number of the device.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task<string> GetSerialNumberAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously gets an interaction which should be displayed to the user/
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task<UserInteraction> GetInteractionAsync(
            InteractionTrigger trigger, 
            CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously gets an interaction which should be displayed to the user when
        /// starting to exit Service Mode.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task<UserInteraction> GetExitServiceModeInteractionAsync(
            InteractionTrigger trigger, 
            CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously executes an interaction and waits for its completion.
        /// </summary>
        /// <param name="trigger">Trigger describing how the interaction is used.</param>
        /// <param name="interaction">Interaction which was returned by GetInteractionAsync.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> so that this
        /// action can be cancelled.</param>
        /// <returns>A <see cref="Task"/> that indicates the execution result</returns>
        Task ExecuteInteractionAsync(
            InteractionTrigger trigger, 
            UserInteraction interaction,
            CancellationToken cancellationToken);
    }
}
