/*
 * Looks up drivers by name through the core manager, passing the type string through unchanged.
 */
using System;

namespace PRIRONOR.Calralio.Core
{
    public class DriverManager : IDriverManager
    {
        private readonly ICoreManager _core;

        public DriverManager(ICoreManager core)
        {
            this._core = core;
        }

        public IDriver GetDriver(String type)
        {
            return _core.RetrieveInstance<IDriver>(type);
        }
    }
}
