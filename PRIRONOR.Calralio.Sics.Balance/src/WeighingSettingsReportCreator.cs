/*
 * Builds a settings report for a balance by reading its software version, display unit, model
 * name, serial number and current condition, then putting them into four groups: export header,
 * balance info, editable environmental conditions and instrument settings. Connector failures
 * while reading the unit or the device identity become ConnectionRequiredException. A failed
 * software version read leaves the version null, and other unit failures fall back to
 * Unit.Default. CreateAsync calls the virtual GetInstrumentSettingsUnit and CreateEditableGroup,
 * so subclasses can change where the unit comes from or which fields are editable.
 * CreateCertificateReferenceGroup is not called by CreateAsync; its group is appended to a report
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Sics.Balance
{
	/// <summary>
	/// Implementation of Balance-Specific SettingsReportCreator
	/// </summary>
	public class WeighingSettingsReportCreator : Calralio.Balance.Report.SettingsReport.IReportCreator, IUniqueExtension
	{
		/// <summary>
		/// The underlying Core instance.
		/// </summary>
		protected readonly ICore _core;

		/// <summary>
		/// The balance to create settingsreport from
		/// </summary>
		protected readonly Calralio.Balance.IBalance _balance;

		/// <summary>
		/// Constructor of WeighingSettingsReportCreator
		/// </summary>
		public WeighingSettingsReportCreator(Calralio.Balance.IBalance balance, ICore core)
		{
			// Neither argument is checked for null, so a null balance or core only fails later,
			// when CreateAsync or GetInstrumentSettingsUnit uses it.
			_balance = balance;
			_core = core;
		}

		/// <summary>
		/// Returns the unit that should be displayed in the settings report
		/// </summary>
		public virtual async Task<Unit> GetInstrumentSettingsUnit(CancellationToken cancellationToken)
		{
			return await _balance.GetDisplayUnitAsync(cancellationToken);
		}

		/// <summary>
		/// Creates settings report
		/// </summary>
		public virtual async Task<Calralio.Balance.Report.SettingsReport.SettingsReport> CreateAsync(CancellationToken cancellationToken, string title, string[] groupKeys)
		{
			//
			// Block software version
			//
			string softwareVersion;
			try
			{
				// The version is Item2 of the first entry in the list. An empty list makes First()
				// throw, and the catch below turns that into a null version.
				softwareVersion = (await _balance.GetSoftwareVersionListAsync(cancellationToken)).First().Item2;
			}
			catch (Exception)
			{
				// Every exception is caught here, including OperationCanceledException, so the
				// report is still built with an empty software version.
				softwareVersion = null;
			}

			Unit unit;
			// get display unit
			try
			{
				unit = await GetInstrumentSettingsUnit(cancellationToken);
			}
			catch (Connector.ConnectorException)
			{
				// This catch must come before the general catch, or a lost connection would
				// silently fall back to Unit.Default.
				throw new ConnectionRequiredException();
			}
			catch (Exception)
			{
				unit = Unit.Default;
			}

			// Block balance and condition
			string balanceType;
			string serialNumber;
			Calralio.Balance.IBalanceCondition balanceCondition;
			// Only ConnectorException is translated here. Any other failure in these three reads
			// propagates to the caller unchanged.
			try
			{
				// The balance must also implement IDevice. If it does not, this cast throws
				// InvalidCastException, which is not caught here.
				balanceType = await ((IDevice)_balance).GetModelNameAsync(cancellationToken);
				serialNumber = await ((IDevice)_balance).GetSerialNumberAsync(cancellationToken);
				balanceCondition = await _balance.GetBalanceCondition(cancellationToken);
			}
			catch (Connector.ConnectorException)
			{
				throw new ConnectionRequiredException();
			}

			//
			// Create report groups
			//
			var exportGroup = new SettingsGroup
			{
				Key = "BalanceConfigurationExportHeader",
				Label = "Waagen-Konfigurationsexport",
				Value = title,
				Items = new ObservableCollection<SettingsItem>()
			};

			// The local time is formatted with the invariant culture's general pattern
			// (month/day/year, 24-hour time), so the text is the same on every machine locale.
			exportGroup.Items.Add(new SettingsItem { Key = "ExportDateTime", Label = DateTime.Now.ToString(CultureInfo.InvariantCulture) });

			// Session and User must be non-null at this point, or the report build fails with a
			// NullReferenceException.
			exportGroup.Items.Add(new SettingsItem { Key = "CurrentUser", Label = _core.Session.User.DisplayName });

			var infoGroup = new SettingsGroup
			{
				Key = "BalanceInfoHeader",
				Label = "WAAGE",
				Items = new ObservableCollection<SettingsItem>()
			};

			infoGroup.Items.Add(new SettingsItem { Key = "BalanceType", Label = "Typ", Value = balanceType });
			// Balance ID and terminal serial number are always written as the fixed text "---";
			// only type, bridge serial number and software version come from the device.
			infoGroup.Items.Add(new SettingsItem { Key = "BalanceId", Label = "Waagen-ID", Value = "---" });
			infoGroup.Items.Add(new SettingsItem { Key = "TerminalSerialNumber", Label = "Term. SN", Value = "---" });
			infoGroup.Items.Add(new SettingsItem { Key = "BridgeSerialNumber", Label = "Brücken SN", Value = serialNumber });
			infoGroup.Items.Add(new SettingsItem { Key = "BalanceSoftwareVersion", Label = "Softw.-V.", Value = softwareVersion });

			var instrumentSettingsGroup = new SettingsGroup
			{
				Key = "InstrumentSettings",
				Label = Calralio.Balance.Properties.Text.InstrumentSettingsTitle,
				Items = new ObservableCollection<SettingsItem>(),
				IsVisible = true
			};

			// The invariant abbreviation is used so the unit text does not depend on the UI
			// language.
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "Unit", Label = Calralio.Balance.Properties.Text.Unit, Value = UnitMethods.LocaleInvariantAbbreviation(unit) });
			// Each setting enum is mapped to a key with GetKey and then translated.
			// WeighingSetting must be non-null, or every one of these lines fails.
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "WeighingMode", Label = Calralio.Balance.Properties.Text.WeighingMode, Value = LocalizationManager.Translate(balanceCondition.WeighingSetting.WeighingMode.GetKey()) });
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "Environment", Label = Calralio.Balance.Properties.Text.Environment, Value = LocalizationManager.Translate(balanceCondition.WeighingSetting.EnvironmentMode.GetKey()) });
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "ValueRelease", Label = Calralio.Balance.Properties.Text.ValueRelease, Value = LocalizationManager.Translate(balanceCondition.WeighingSetting.ValueRelease.GetKey()) });
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "AutoZero", Label = Calralio.Balance.Properties.Text.AutoZero, Value = LocalizationManager.Translate(balanceCondition.WeighingSetting.AutoZero.GetKey()) });
			instrumentSettingsGroup.Items.Add(new SettingsItem { Key = "Readability", Label = Calralio.Balance.Properties.Text.Readability, Value = LocalizationManager.Translate(balanceCondition.WeighingSetting.Readability.GetKey()) });

			// A new editable group is created on each call, so user edits to one report never
			// carry over into the next.
			var environmentalConditionsGroup = CreateEditableGroup();

			// The list order sets the group order in the report. It differs from the build order:
			// environmental conditions come before instrument settings.
			return new Calralio.Balance.Report.SettingsReport.SettingsReport
			{
				Groups = new List<SettingsGroup>{ exportGroup, infoGroup, environmentalConditionsGroup, instrumentSettingsGroup },
			};
		}

		/// <summary>
		/// Creates SettingsGroup for editable (ie. user doesn't have access to SiCS to obtain values) environmental conditions 
		/// </summary>
		protected virtual SettingsGroup CreateEditableGroup()
		{
			// Each field starts with its first option, the select-or-type prompt, as its value.
			// The remaining options are the not-available value and "Balance:"-prefixed keys. Both
			// the items and the group are flagged editable.
			var environmentalConditionsItems = new ObservableCollection<SettingsItem>();
			// Add edit field for DraftShield
			var draftShieldOptions = new List<string>
			{
				Calralio.Balance.Properties.Text.SelectOrType,
				SettingsItem.NaValue,
				"Balance:Yes",
				"Balance:No"
			};
			environmentalConditionsItems.Add(new SettingsItem { Key = "DraftShield", Label = Calralio.Balance.Properties.Text.DraftShield, Value = draftShieldOptions[0], ValueOptions = draftShieldOptions, IsEditable = true });

			// Add edit field for weighing pan type
			var weighingPanOptions = new List<string>
			{
				Calralio.Balance.Properties.Text.SelectOrType,
				SettingsItem.NaValue,
				"Balance:Solid",
				"Balance:Grid",
				"Balance:Smart",
				"Balance:LevelMatic",
				"Balance:Hanging"
			};
			environmentalConditionsItems.Add(new SettingsItem { Key = "WeighingPanType", Label = Calralio.Balance.Properties.Text.WeighingPanType, Value = weighingPanOptions[0], ValueOptions = weighingPanOptions, IsEditable = true });

			// Add edit field for fumehood
			var fumeHoodOptions = new List<string>
			{
				Calralio.Balance.Properties.Text.SelectOrType,
				SettingsItem.NaValue,
				"Balance:Yes",
				"Balance:No"
			};
			environmentalConditionsItems.Add(new SettingsItem { Key = "FumeHood", Label = Calralio.Balance.Properties.Text.FumeHood, Value = fumeHoodOptions[0], ValueOptions = fumeHoodOptions, IsEditable = true });

			// Add edit field for fumehood fan
			var fumeHoodFanOptions = new List<string>
			{
				Calralio.Balance.Properties.Text.SelectOrType,
				SettingsItem.NaValue,
				"Balance:FanOn",
				"Balance:FanOff"
			};
			environmentalConditionsItems.Add(new SettingsItem { Key = "FumeHoodFan", Label = Calralio.Balance.Properties.Text.FumeHoodFan, Value = fumeHoodFanOptions[0], ValueOptions = fumeHoodFanOptions, IsEditable = true });

			return new SettingsGroup
			{
				Key = "EnvironmentalConditions",
				Label = Calralio.Balance.Properties.Text.EnvironmentalConditions,
				Items = environmentalConditionsItems,
				IsEditable = true
			};
		}

		/// <summary>
		/// Deterministically creates CertificateReferenceGroup to be appended into a SettingsReport
		/// (no factory as per particular Lars deviations from SettingsReport.SettingsGroup abstraction)
		/// </summary>
		public virtual CertificateReferenceGroup CreateCertificateReferenceGroup()
		{
			// A new, empty, editable item collection is created each time, so groups returned by
			// different calls share no items.
			return new CertificateReferenceGroup
			{
				Key = "CertificateReference",
				Label = Calralio.Balance.Properties.Text.Certificatereference,
				Items = new ObservableCollection<CertificateReferenceItem>(),
				IsEditable = true
			};
		}
	}
}
