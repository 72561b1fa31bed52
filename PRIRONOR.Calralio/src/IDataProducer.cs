namespace PRIRONOR.Calralio
{
    /// <summary>
    /// This interface is from the Executable pattern and is somehow a double connect between a
    /// model a document (so the executable itself is the model).
    /// A data producer produces some data which can be state as unsafed, when no user interaction
    /// happened or as synchronized, when there is no need for a save. 
    /// </summary>
    public interface IDataProducer
    {
        /// <summary>
        /// Gets if the model hase some changes since the last load or store operation. Or in the
        /// other case if no user has not interact yet with the program. 
        /// </summary>
        bool HasUnsavedData { get; }
    }
}
