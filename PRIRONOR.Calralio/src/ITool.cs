using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Describes a value which represents the state of a tool.
    /// </summary>
    public enum ToolState
    {
        /// <summary>
        /// Indicates that a tool is started.
        /// </summary>
        Started = 0,

        /// <summary>
        /// Indicates that a tool is stopped.
        /// </summary>
        Stopped = 1,

        /// <summary>
        /// The name the tools use for a started tool while its loop runs.
        /// </summary>
        Running = Started,
    }

    /// <summary>
    /// Represents a tool which is a simple running module without strict model/presentation
    /// separation.
    /// </summary>
    public interface ITool : INotifyPropertyChanged, IModel
    {
        /// <summary>
        /// Gets the display name of the tool.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the current <see cref="ToolState"/>.
        /// </summary>
        ToolState ToolState { get; }

        /// <summary>
        /// Starts the tool.
        /// </summary>
        Task Start(CancellationToken cancellationToken);

        /// <summary>
        /// Stops the tool.
        /// </summary>
        void Stop();
    }
}
