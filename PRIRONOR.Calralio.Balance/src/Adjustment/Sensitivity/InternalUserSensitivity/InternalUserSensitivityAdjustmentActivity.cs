/*
 * Runs the internal-weight user sensitivity adjustment as an activity, checking the connection and
 * the sensitivity specification before the base initialization. Initialization stops with
 * ConnectionRequiredException unless the core is connected, then reads the sensitivity
 * specification. An undefined, empty or unsupported unit sets the WrongDsmUnit error state but
 * still lets initialization continue. RunAsync confirms settings and ensures the mode before the
 * base run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity
{
	public class InternalUserSensitivityAdjustmentActivity : SensitivityAdjustmentActivityBase
	{
		private readonly ITestSpecificationProvider _testSpecificationProvider;
		private readonly ICore _core;

		public override string Name
		{
			get
			{
				return Text.InternalUserSensitivityAdjustmentTitle;
			}
		}

		public InternalUserSensitivityAdjustmentActivity(
			IBalance balance,
			IBalanceModeManager balanceModeManager,
			IIntUserSensitivityAdjustment userSensitivityAdjustment,
			ITestSpecificationProvider testSpecificationProvider,
			IRecordService recordService,
			ICore core)
			: base(balance, userSensitivityAdjustment, balanceModeManager, recordService)
		{
			if (testSpecificationProvider == null)
			{
				throw new ArgumentNullException("testSpecificationProvider");
			}
			if (core == null)
			{
				throw new ArgumentNullException("core");
			}
			_testSpecificationProvider = testSpecificationProvider;
			_core = core;
		}

		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			// Initialization only goes ahead while the core is connected to the balance; in any
			// other state the activity asks for a connection.
			if (_core.CoreState != CoreState.Connected)
			{
				throw new ConnectionRequiredException();
			}
			try
			{
                var sensitivitySpecification = await _testSpecificationProvider.GetSensitivitySpecification(cancellationToken);
				// A bad unit only records an error state; it does not stop the base initialization
				// that follows.
				if (sensitivitySpecification.Unit == Unit.Undefined
				   || sensitivitySpecification.Unit == Unit.None
				   || !sensitivitySpecification.Unit.IsSupported())
				{
					ErrorState = ErrorState.WrongDsmUnit;
				}
				else
				{
					await Task.FromResult(0);
				}
			}
			catch (UnsupportedUnitException ex)
			{
				throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, ex);
			}
			await base.OnInitializeAsync(cancellationToken);
		}

		protected override async Task RunAsync(CancellationToken cancellationToken)
		{
			State = SensitivityAdjustmentState.SettingsConfirmed;
			try
			{
				await Adjustment.EnsureModeAsync(cancellationToken);
			}
			catch (Exception ex)
			{
				// On a mode failure the state returns to Activated. A cancellation is rethrown
				// without an error state, and any other failure marks the instrument busy.
				State = SensitivityAdjustmentState.Activated;
				if (!(ex is OperationCanceledException))
				{
					ErrorState = ErrorState.InstrumentBusy;
				}
				throw;
			}
			await base.RunAsync(cancellationToken);
		}
	}
}
