/*
 * Starts the Juno terminal self-tests, with one SICS status command per test. Each method builds a
 * new command, raises its timeout and returns the execution task without awaiting it, so the
 * caller sees when the command finishes or fails.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using System.Threading;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.TerminalTest
{
	public class TerminalTest : ISharedExtension
	{
		private readonly ISicsClient _sicsClient;

		public TerminalTest(ISicsClient sicsClient)
		{
			_sicsClient = sicsClient;
		}

		public Task RunBrightnessTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0016");
			// 300000 ms lets the balance take up to five minutes to answer before the command
			// times out; every test here uses the same value.
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}

		public Task RunTouchAndDisplayTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0015");
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}

		public Task RunSoundTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0017");
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}

		public Task RunKeyLedTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0019");
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}

		public Task RunStatusLightTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0014");
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}

		public Task RunBackLitTestAsync(CancellationToken cancellationToken)
		{
			var command = new StatusCommand(_sicsClient, "XU0020");
			command.TimeoutMs = 300000;
			return command.ExecuteAsync(cancellationToken);
		}
	}
}
