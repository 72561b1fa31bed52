using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// The core as the shell and the executor drive it: the application flow of <see cref="ICore"/>
    /// plus instance retrieval from the current container and the shell's own steps.
    /// </summary>
    public interface ICoreManager : ICore
    {
        /// <summary>
        /// Gets the tools started through StartToolAsync and not stopped yet.
        /// </summary>
        ObservableCollection<ITool> RunningTools { get; }

        /// <summary>
        /// Retrieves the instance registered under the name, from the device container while a
        /// device is loaded, else from the core container.
        /// </summary>
        T RetrieveInstance<T>(string name);

        /// <summary>
        /// Same as RetrieveInstance, passing the argument to the constructor parameter of that name.
        /// </summary>
        T RetrieveInstance<T>(string name, string argumentName, object argument);

        /// <summary>
        /// Binds the initialized core to the DSM session of the logged in user.
        /// </summary>
        Task BindToDsm();

        /// <summary>
        /// Loads the device the user identified while the core waits for an identification.
        /// </summary>
        Task ConfirmDeviceIdentification(IDsmDevice device);

        /// <summary>
        /// Shuts the executor and the core down.
        /// </summary>
        Task Shutdown();
    }
}
