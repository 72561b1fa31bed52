using System;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// How an executable is activated.
    /// </summary>
    [Flags]
    public enum ActivationFlags
    {
        None = 0,

        /// <summary>
        /// The executable stays in the background while others run, and becomes current again when
        /// they end (the home activity of a device).
        /// </summary>
        StartSticky = 1,

        /// <summary>
        /// Started by the user: a failure is published as <see cref="ErrorEvent"/>.
        /// </summary>
        IsUserActivity = 2,

        /// <summary>
        /// Waits for a running switch to end instead of being refused.
        /// </summary>
        Enqueue = 4,
    }

    /// <summary>
    /// Which executables a cancel ends.
    /// </summary>
    public enum CancelationMode
    {
        /// <summary>
        /// Ends the current executable and keeps the sticky one, which becomes current again.
        /// </summary>
        Keep,

        /// <summary>
        /// Ends the current and the sticky executable.
        /// </summary>
        CancelSticky,

        /// <summary>
        /// Ends the current and the sticky executable, when the program closes.
        /// </summary>
        ShutDown,
    }

    /// <summary>
    /// What the executor is doing.
    /// </summary>
    public enum ExecutorState
    {
        Idle,
        Switching,
        Canceling,
        ShuttingDown,
    }

    /// <summary>
    /// Runs one executable at a time and the life cycle of its current activity.
    /// </summary>
    public interface IExecutor : INotifyPropertyChanged
    {
        ExecutorState State { get; }

        IExecutable CurrentExecutable { get; }

        IActivity CurrentActivity { get; }

        string CurrentPath { get; }

        bool CanBack { get; }

        bool CanCancel { get; }

        /// <summary>
        /// Creates the activity registered under the type name and runs it as the current
        /// executable.
        /// </summary>
        Task<IActivity> ActivateActivityAsync(string activityType, ActivationFlags flags);

        Task<IActivity> ActivateActivityAsync(IItem item, ActivationFlags flags);

        /// <summary>
        /// Creates the executable registered under the type name and runs it as the current
        /// executable.
        /// </summary>
        Task<IExecutable> ActivateExecutableAsync(string executableType, ActivationFlags flags);

        Task<IExecutable> ActivateExecutableAsync(IItem item, ActivationFlags flags);

        Task BackAsync();

        /// <summary>
        /// Cancels executables as the mode says. With ignoreErrors an executable whose cancel
        /// throws is logged and ended all the same.
        /// </summary>
        Task CancelAsync(CancelationMode mode = CancelationMode.Keep, bool ignoreErrors = false);

        /// <summary>
        /// Ends all executables; no executable can be activated afterwards.
        /// </summary>
        Task ShutdownAsync();
    }
}
