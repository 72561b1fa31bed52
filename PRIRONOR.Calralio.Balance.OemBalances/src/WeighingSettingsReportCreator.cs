/*
 * Builds the settings report sections for these balances on top of the shared Sics report creator,
 * which receives the balance and core. CreateEditableGroup assembles one editable group of four
 * drop-down items, each offering a prompt entry plus fixed choices and starting on the prompt.
 * GetInstrumentSettingsUnit takes the unit from the device record that the arm service returns for
 * the current DSM device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;


namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class WeighingSettingsReportCreator : Sics.Balance.WeighingSettingsReportCreator
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; used only to look up the device
        /// record for the unit.
        /// </summary>
        private readonly IArmService _armService;

        public WeighingSettingsReportCreator(IBalance balance, ICore core, IArmService armService)
          : base(balance, core)
        {
            // The base constructor has already run with balance and core by the time this check
            // throws.
            if (armService == null)
            {
                throw new ArgumentNullException("armService");
            }

            _armService = armService;
        }

        #region WeighingSettingsReportCreator implementation

        protected override SettingsGroup CreateEditableGroup()
        {
            var items = new System.Collections.ObjectModel.ObservableCollection<SettingsItem>();

            // Entry 0 is the prompt text, so Value = options[0] shows the prompt until the user
            // picks or types another value; the other entries are fixed strings.
            var applicationOptions = new List<string>()
            {
                Text.SelectOrType,
                "Balance:ControlWeighing",
                "Balance:Dosing",
                "Balance:Other"
            };
            items.Add(new SettingsItem()
            {
                Key = "Application",
                Label = Text.Application,
                Value = applicationOptions[0],
                ValueOptions = applicationOptions,
                IsEditable = true
            });

            // Unlike the other lists, this one also offers SettingsItem.NaValue as a choice.
            var weighingPanTypeOptions = new List<string>()
            {
                Text.SelectOrType,
                SettingsItem.NaValue,
                "Balance:Standard",
                "Balance:Customized"
            };
            items.Add(new SettingsItem()
            {
                Key = "WeighingPanType",
                Label = Text.WeighingPanType,
                Value = weighingPanTypeOptions[0],
                ValueOptions = weighingPanTypeOptions,
                IsEditable = true
            });

            var installationOptions = new List<string>()
            {
                Text.SelectOrType,
                "Balance:MachineIntegrated",
                "Balance:StandAlone"
            };
            items.Add(new SettingsItem()
            {
                Key = "Installation",
                Label = Text.Installation,
                Value = installationOptions[0],
                ValueOptions = installationOptions,
                IsEditable = true
            });

            var customerCommunicationOptions = new List<string>()
            {
                Text.SelectOrType,
                "Balance:TcpIp",
                "Balance:MtSics",
                "Balance:IndustrialEthernet",
            };
            items.Add(new SettingsItem()
            {
                Key = "CustomerCommunication",
                Label = Text.CustomerCommunication,
                Value = customerCommunicationOptions[0],
                ValueOptions = customerCommunicationOptions,
                IsEditable = true
            });

            // The four items go into a single group keyed "EnvironmentalConditions", which is
            // itself marked editable.
            return new SettingsGroup()
            {
                Key = "EnvironmentalConditions",
                Label = Text.EnvironmentalConditions,
                Items = items,
                IsEditable = true
            };
        }

        public override async Task<Unit> GetInstrumentSettingsUnit(CancellationToken cancellationToken)
        {
            // Each call queries the arm service again for the device whose id the core context
            // holds; nothing is cached here.
            Device device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
            return device.DeviceConfigurationWeighingData.UnitOfMeasure.ToUnit();
        }

        #endregion
    }
}
