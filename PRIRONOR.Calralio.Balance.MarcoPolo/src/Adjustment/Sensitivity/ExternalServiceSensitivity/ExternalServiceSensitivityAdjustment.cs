/*
 * Performs a service sensitivity adjustment with an external reference weight through the SICS
 * client. It sends a single list command and follows its progress through the response callback.
 * Each three-field line sets the state from the reported weight. Result moves from NothingDone to
 * Executed when the command completes, or to Failed with an InstrumentBusy error type when the
 * reply is a busy answer.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    public class ExternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IExtServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }

            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            var weight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
            // For example, a third field parsing to 0 g sets InstrumentBusy, while 100 g sets
            // ApplyingWeight.
            State = weight.Gram == decimal.Zero ? SensitivityAdjustmentState.InstrumentBusy : SensitivityAdjustmentState.ApplyingWeight;
        }

        /// <summary>
        /// Adjusts with the reference weight, sent in gram with "XP0601"; its answer lines go to
        /// OnNewResponse. An "I" answer means the instrument is busy.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            try
            {
                // Reset first so that a run that throws does not keep an earlier Executed result.
                Result = ExecutorResult.NothingDone;
                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0601")
                {
                    TimeoutMs = 100000
                };

                await command.AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken, true, false);
                Result = ExecutorResult.Executed;
            }
            catch (CommandFailedException exception) when (exception.Response.Data[0] == "I")
            {
                TypeOfError = EErrorType.InstrumentBusy;
                Result = ExecutorResult.Failed;
            }
        }
    }
}
