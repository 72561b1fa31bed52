/*
 * Presents the test equipment data step. It exposes the activity's certificate, temperature
 * resistor and conductivity resistor data, and it decides which tables are visible from the
 * activity state, the chosen function and the equipment type. The certificate table is shown while
 * editing under create-new or edit, and a resistor table joins it only for its matching kit type.
 * Validation ignores hidden tables, and the new file name is offered only when the certificate
 * table is visible and its data is valid. Changes on the activity or in any data object refresh
 * the dependent flags and re-evaluate the proceed and reset commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
  public class TestEquipmentDataManagementActivityViewModel : DataManagementBaseActivityViewModel
  {
    private readonly TestEquipmentDataManagementActivity _activity;

    /// <summary>
    /// Backed by the registration made against the activity in the constructor.
    /// </summary>
    public TestEquipmentType TestEquipmentType
    {
      get
      {
        return GetProperty<TestEquipmentType>();
      }
      set
      {
        SetProperty(value);
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Rebuilt from the enum on every get, so it lists every declared value of the equipment type
    /// enum.
    /// </summary>
    public IEnumerable<TestEquipmentType> TestEquipmentTypeList
    {
      get
      {
        return Enum.GetValues(typeof(TestEquipmentType))
             .Cast<TestEquipmentType>().ToList();
      }
    }

    public CertificateData CertificateData
    {
      get
      {
        return _activity.CertificateData;
      }
    }

    public TemperatureResistorData TemperatureResistorData
    {
      get
      {
        return _activity.TemperatureResistorData;
      }
    }	

    public ConductivityResistorData ConductivityResistorData
    {
      get
      {
        return _activity.ConductivityResistorData;
      }
    }

    public bool ShowCertificateTable
    {
      get
      {
        return ((_activity.State == TestEquipmentDataManagementActivityState.Editing ||
                _activity.State == TestEquipmentDataManagementActivityState.Editing) &&
               (ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew ||
                ActivityFunction == TestEquipmentManagmentDataFunction.Edit));
      }
    }

    /// <summary>
    /// Example: editing under Edit with MeterCalibrationKit gives true, while the same state with
    /// DigitalVoltmeter gives false and leaves only the certificate table.
    /// </summary>
    public bool ShowTemperatureResistorTable
    {
      get
      {
        if (_activity.State == TestEquipmentDataManagementActivityState.Editing ||
            _activity.State == TestEquipmentDataManagementActivityState.Editing)
        {
          if (ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew ||
              ActivityFunction == TestEquipmentManagmentDataFunction.Edit)
          {
            return TestEquipmentType == TestEquipmentType.MeterCalibrationKit;
          }
        }

        return false;
      }
    }

    /// <summary>
    /// Follows the same rule as the temperature table but for CalibrationKitConductivity, so at
    /// most one resistor table is visible at a time.
    /// </summary>
    public bool ShowConductivityResistorTable
    {
      get
      {
        if (_activity.State == TestEquipmentDataManagementActivityState.Editing ||
            _activity.State == TestEquipmentDataManagementActivityState.Editing)
        {
          if (ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew ||
              ActivityFunction == TestEquipmentManagmentDataFunction.Edit)
          {
            return TestEquipmentType == TestEquipmentType.CalibrationKitConductivity;
          }
        }

        return false;
      }
    }

    /// <summary>
    /// Stays hidden outside editing even when the data is valid, and DataHasNoErrors already limits
    /// the check to visible tables.
    /// </summary>
    public override bool ShowNewFileName
    {
      get
      {
        return ShowCertificateTable &&
               DataHasNoErrors &&
               (_activity.State == TestEquipmentDataManagementActivityState.Editing ||
                _activity.State == TestEquipmentDataManagementActivityState.Editing);
      }
    }

    public string CertificateTableTitle
    {
      get
      {
        // Any type other than these three yields an empty title.
        switch (TestEquipmentType)
        {
          case TestEquipmentType.DigitalVoltmeter: return AnaSevenText.DigitalVoltmeter;
          case TestEquipmentType.MeterCalibrationKit: return AnaSevenText.CertifiedTemperatureResistor;
          case TestEquipmentType.CalibrationKitConductivity: return AnaSevenText.CertifiedConductivityResistor;
        }

        return string.Empty;
      }
    }

    #region Constructors

    public TestEquipmentDataManagementActivityViewModel(TestEquipmentDataManagementActivity activity)
      : base(activity)
    {
      _activity = activity;

      RegisterProperty<TestEquipmentType>(_activity, nameof(TestEquipmentType));

      _activity.PropertyChanged += Activity_PropertyChanged;

      // The data objects are read through the activity once here, so the handlers stay attached to
      // these instances.
      CertificateData.PropertyChanged += Data_PropertyChanged;
      TemperatureResistorData.PropertyChanged += Data_PropertyChanged;
      ConductivityResistorData.PropertyChanged += Data_PropertyChanged;
    }

    #endregion

    private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only state, function and equipment type changes matter here, and every other activity
      // property is ignored.
      switch (e.PropertyName)
      {
        case nameof(TestEquipmentDataManagementActivity.State):
        case nameof(TestEquipmentDataManagementActivity.ActivityFunction):
        case nameof(TestEquipmentDataManagementActivityViewModel.TestEquipmentType):
          ProceedCommand.RaiseCanExecuteChanged();
          ResetCommand.RaiseCanExecuteChanged();

          RaisePropertyChanged(() => Instruction);
          RaisePropertyChanged(() => ProceedLabel);
          RaisePropertyChanged(() => ShowActivityFunction);
          RaisePropertyChanged(() => ShowTestEquipmentSelection);
          RaisePropertyChanged(() => ShowCertificateTable);
          RaisePropertyChanged(() => ShowTemperatureResistorTable);
          RaisePropertyChanged(() => ShowConductivityResistorTable);
          RaisePropertyChanged(() => CertificateTableTitle);

          // The file name flags are refreshed together with the tables because ShowNewFileName is
          // derived from ShowCertificateTable and the state.
          RaisePropertyChanged(() => ShowNewFileName);
          RaisePropertyChanged(() => NewFileName);
          RaisePropertyChanged(() => ShowDialogFileName);
          RaisePropertyChanged(() => ShowDialogFolderName);
          RaisePropertyChanged(() => FunctionTitleText);
          break;
      }
    }

    /// <summary>
    /// An edit in any of the three data objects may change validity, so commands and the file name
    /// display are recomputed without checking which property changed.
    /// </summary>
    private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      ProceedCommand.RaiseCanExecuteChanged();
      ResetCommand.RaiseCanExecuteChanged();

      RaisePropertyChanged(() => NewFileName);
      RaisePropertyChanged(() => ShowNewFileName);
    }

    protected override bool DataHasNoErrors
    {
      get
      {
        // Example: with DigitalVoltmeter selected while editing under create-new or edit, both
        // resistor terms are true because their tables are hidden, so only
        // CertificateData.HasErrors decides the result.
        return (!ShowCertificateTable || !CertificateData.HasErrors) &&
               (!ShowTemperatureResistorTable || !TemperatureResistorData.HasErrors) &&
               (!ShowConductivityResistorTable || !ConductivityResistorData.HasErrors);
      }
    }
  }
}
