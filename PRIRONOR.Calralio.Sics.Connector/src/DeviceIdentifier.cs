/*
 * Connects a SICS processor, reads the device's model name and serial number, and wraps both with
 * the processor in a SicsConnection. The model name is tried with I11 up to twice and the serial
 * number through I14Reader. Only if a field is still null or empty afterwards does it fall back to
 * I2 or I4. Every read failure, cancellation included, is logged at info level and swallowed, so
 * only an exception from Connect reaches the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Sics.Connector
{
    internal static class DeviceIdentifier
    {
        public static async Task<SicsConnection> Identify(SicsProcessor sicsProcessor, CancellationToken cancellationToken)
        {
            await sicsProcessor.Connect(cancellationToken);

            var identification = new DeviceIdentification();

            // Two attempts: a successful read breaks out at once. After two failures ModelName
            // keeps its previous value and the I2 fallback below takes over.
            var numberoftries = 2;

            while (numberoftries > 0)
            {
                try
                {
                    identification.ModelName = await new SingleStringReadCommand(sicsProcessor, "I11").ExecuteAsync(cancellationToken, true);
                    break;
                }
                catch (Exception ex)
                {
                    Logger.Info("Not able to read model name: " + ex.Message);
                }

                numberoftries--;
            }

            try
            {
                // Runs whether or not the model name was read.
                identification.SerialNumber = await new I14Reader().GetSerialNumberAsync(sicsProcessor, cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Info("Not able to read serial number: " + ex.Message);
            }

            if (string.IsNullOrEmpty(identification.ModelName))
            {
                try
                {
                    identification.ModelName = await new SingleStringReadCommand(sicsProcessor, "I2").ExecuteAsync(cancellationToken, true);
                }
                catch (Exception ex)
                {
                    Logger.Info("Not able to read model name: (I2)" + ex.Message);
                }
            }

            if (string.IsNullOrEmpty(identification.SerialNumber))
            {
                try
                {
                    identification.SerialNumber = await new SingleStringReadCommand(sicsProcessor, "I4").ExecuteAsync(cancellationToken, true);
                }
                catch (Exception ex)
                {
                    Logger.Info("Not able to read serial number: (I4)" + ex.Message);
                }
            }

            // The connection is returned even when both fields are empty; the 1200-baud connector
            // rejects a connection with a null model name itself.
            return new SicsConnection(sicsProcessor, identification);
        }

        private static readonly ILogger Logger = new Logger();
    }
}
