namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData
{
    /// <summary>
    /// Provides all states for the ModifyDataStateMachine
    /// </summary>
    public enum ModifyDataState
    {
        /// <summary>
        /// The ModifyData activity just started but is not ready to call the ModifyData function yet.
        /// </summary>
        Initializing,

        /// <summary>
        /// ModifyData is ready to write new data to the instrument.
        /// </summary>
        Editing,

        /// <summary>
        /// Saving new data to the instrument was started with the function ModifyData.
        /// </summary>
        Loading,

        /// <summary>
        /// Saving new data to the instrument failed.
        /// </summary>
        Error,

        /// <summary>
        /// Saving the new data was successful.
        /// </summary>
        Finished
    }
}
