using System;
using System.Collections.Generic;
using System.Net.Cache;

namespace ServiceInterface
{
    /// <summary>
    /// Same order as EMethodState shifted by one, with Null first.
    /// </summary>
    public enum MethodState
    {
        Null,
        Enabled,
        Running,
        Done
    }

    /// <summary>
    /// Null means the error is unknown, and Aborded is spelled as in the wire enum.
    /// </summary>
    public enum MethodError
    {
        Null,
        NoError,
        Aborded
    }

    /// <summary>
    /// Handle to a method started on the device through ExecuteMethod.
    /// </summary>
    public interface IMethod
    {
        /// <summary>
        /// Register to state changes.
        /// </summary>
        /// <param name="handler">handler</param>
        void RegisterEventHandler(EventHandler<MethodStateEventArgs> handler);


        /// <summary>
        /// Deregister from state changes.
        /// </summary>
        /// <param name="handler">handler</param>
        void DeregisterEventHandler(EventHandler<MethodStateEventArgs> handler);


        /// <summary>
        /// Get state of a method.
        /// </summary>
        /// <returns>status states</returns>
        MethodState GetState();

        /// <summary>
        /// Get error state of a method.
        /// </summary>
        /// <returns>running information</returns>
        MethodError GetError();

        /// <summary>
        /// Get progress information of a method.
        /// </summary>
        /// <returns>A string containing progress information in XML-Format.</returns>
        string GetProgress();

        /// <summary>
        /// cancel a method
        /// </summary>
        void Cancel();

        /// <summary>
        /// Returns a list of method's results.
        /// </summary>
        /// <returns>A list of results.</returns>
        IEnumerable<IMethodResult> GetResults();

        /// <summary>
        /// remove all method's data
        /// </summary>
        void Cleanup();
    }
}
