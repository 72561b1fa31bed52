/*
 * Prepares an external user sensitivity adjustment on LA balances at activation. It first checks
 * whether an approved model in LOP mode has a matching external configuration, then loads the
 * adjustment weight into the test settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Adjustment.ExternalUserSensitivity
{
	public class ExternalUserSensitivityAdjustmentActivity : MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity
	{
		public ExternalUserSensitivityAdjustmentActivity(IBalance balance, Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.IExtUserSensitivityAdjustment adjustment,
			IBalanceModeManager balanceModeManager, Specification.ITestSpecificationProvider testSpecificationProvider, Calralio.Record.IRecordService recordService, ICore core)
			: base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core) { }

		protected async override Task OnActivateAsync(CancellationToken cancellationToken)
		{
			try
			{
				if (await Balance.IsApprovedModel(cancellationToken))
				{
					var balanceMode = await _balance.GetBalanceModeAsync(cancellationToken);
					if (balanceMode == BalanceMode.Lop)
					{
						var configurationIndex = await Balance.GetSelectableAdjustmentConfiguration(cancellationToken);
						// An index of 0 sets the state to NoMatchingExtConfiguration, but
						// activation still goes on to read the weight.
						if (configurationIndex == 0)
							State = BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentState.NoMatchingExtConfiguration;
					}
				}
			}
			catch (Connector.ConnectorException)
			{
				throw new ConnectionRequiredException();
			}
			catch(Exception exception)
			{
				throw new Exception(Calralio.Balance.Properties.Text.InstrumentBusyInstruction, exception);
			}

			try
			{
				var testSetting = Settings;
				// The weight the adjustment reports from the balance becomes the new reference
				// weight in Settings.
				testSetting.SetNewReferenceWeight(await ((Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.IExtUserSensitivityAdjustment)Adjustment).GetAdjustmentWeightAsync(cancellationToken));
			}
			catch (Connector.ConnectorException)
			{
				throw new ConnectionRequiredException();
			}
			catch(Exception exception)
			{
				throw new Exception(Calralio.Balance.Properties.Text.InstrumentBusyInstruction, exception);
			}
		}
	}
}
