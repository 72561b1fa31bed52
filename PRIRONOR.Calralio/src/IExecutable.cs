using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// A runnable unit that owns its current activity and supports going back and canceling.
    /// </summary>
    public interface IExecutable :
        IDataProducer, ICompletable, INamed, IResultProvider, IInitializable,  
        ICancelable, INotifyPropertyChanged
    {
        /// <summary>
        /// The activity that is running now inside this executable.
        /// </summary>
        IActivity CurrentActivity { get; }

        /// <summary>
        /// Path of the current position, used for navigation display.
        /// </summary>
        string CurrentPath { get; }

        /// <summary>
        /// Steps back; callers should check CanBack first.
        /// </summary>
        Task BackAsync();

        /// <summary>
        /// Gets a value that indicates if a goto back operation is available.
        /// </summary>
        bool CanBack { get; }
    }
}
