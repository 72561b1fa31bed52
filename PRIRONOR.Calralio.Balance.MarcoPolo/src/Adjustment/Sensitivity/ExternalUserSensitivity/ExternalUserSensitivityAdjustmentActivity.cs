/*
 * On activation, prepares a user-run external sensitivity adjustment in two guarded steps. For an
 * approved model whose selectable adjustment configuration reads zero, the state becomes
 * CountrySpecificationWarn. The activity then reads the adjustment's reference weight and stores
 * it in the external sensitivity settings. In both steps a connector failure becomes
 * ConnectionRequiredException, and any other failure is wrapped in an exception with the
 * instrument-busy instruction text and the original as inner exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustmentActivity : Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity
    {
        public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExtUserSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) :
            base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {

        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (await Balance.IsApprovedModel(cancellationToken))
                {
                    if ((await Balance.GetSelectableAdjustmentConfiguration(cancellationToken)) == 0)
                    {
                        // Activation continues after the warning is set, so the reference weight
                        // is still read.
                        State = SensitivityAdjustmentState.CountrySpecificationWarn;
                    }
                }
            }
            catch (ConnectorException)
            {
                // The connector exception itself is not kept as an inner exception.
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }

            try
            {
                // If Settings is not ExternalSensitivityAdjustmentSettings, the cast yields null.
                // The call below then fails and surfaces as the wrapped busy exception.
                var extSettings = Settings as ExternalSensitivityAdjustmentSettings;
                var referenceWeight = await ((IExtUserSensitivityAdjustment)Adjustment).GetAdjustmentWeightAsync(cancellationToken);
                extSettings.SetNewReferenceWeight(referenceWeight);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }
    }
}
