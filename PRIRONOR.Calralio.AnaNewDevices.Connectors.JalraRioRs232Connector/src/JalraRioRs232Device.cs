/*
 * Provides the RS-232 device object, which reads its connection from a supplied core object.
 * Identification queries, the exit-service-mode interaction and interaction execution are not
 * supported and throw NotSupportedException. The startup interaction source supplies nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.PolymorphicQuery.ExtensionAttributes;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector
{
    public class JalraRioRs232Device:IJalraRioRs232Device
    {
        #region Class Member Veriables

        private readonly ICore _core;

        #endregion Class Member Veriables

        public JalraRioRs232Connection Connection
        {
            get
            {
                // Throws InvalidOperationException when the core holds no connection or one of
                // another type. Callers therefore get an RS-232 connection or an exception, never
                // null.
                var connection = _core.Connection as JalraRioRs232Connection;
                if (connection == null)
                {
                    throw new InvalidOperationException();
                }
                return connection;
            }
        }

        public JalraRioRs232Device(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _core = core;
        }
         
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
         

        [UserInteractionSource(UserInteractionTrigger.Startup)]
        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            // Returns null rather than a task object, so the startup trigger yields no
            // interaction.
            return null;
        }


        [UserInteractionSource(UserInteractionTrigger.ExitServiceMode)]
        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }
}
