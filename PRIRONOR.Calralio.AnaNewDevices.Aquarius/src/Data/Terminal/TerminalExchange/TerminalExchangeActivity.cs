/*
 * Board-exchange activity for the terminal. It turns on the base class's model-type check and its
 * factory-value update. After the base class has written its properties, it also writes the
 * current UTC time to the initial-operation address and then sets the factory-reset flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.TerminalExchange
{
    public class TerminalExchangeActivity : BoardExchangeBaseActivity
    {
        /// <summary>
        /// This is the same instance passed to the base constructor, kept for the extra writes in
        /// UpdateProperties.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        protected override bool CheckCurrentModelType => true;

        protected override bool UpdateFactoryValues => true;

        public override string ActivityNameTextId => "Aquarius:TerminalExchangeTitle";

        public TerminalExchangeActivity(ITerminalBoardExchangeData terminalBoardExchangeData, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(terminalBoardExchangeData, core, deviceCommunication, recordService, armService)
        {
            _deviceCommunication = deviceCommunication;
        }

        protected override async Task UpdateProperties(CancellationToken cancellationToken)
        {
            // The base writes go first. If any awaited write throws, the writes after it are not
            // sent.
            await base.UpdateProperties(cancellationToken);

            await _deviceCommunication.SetProperty(cancellationToken, AquariusConstants.InitialOperationPropertyAddress, DateTime.UtcNow);

            // The factory-reset flag is written last, after the initial-operation timestamp.
            await _deviceCommunication.SetProperty(cancellationToken, AquariusConstants.FactoryResetPropertyAddress, true);
        }
    }
}
