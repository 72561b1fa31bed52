/*
 * Holds the seven main fields of one resistor box as validatable properties, built from a
 * ResistorBoxRecord and written back to one. InitializeData creates the data properties and wraps
 * them, the date field in a date wrapper and the rest in string wrappers. The UpdateData overloads
 * refill those same wrappers from a record or from another instance, and GetResistorBoxRecord
 * turns them back into a record. Record fields are linked to properties by reflection on each
 * property's XmlAttributeName, while values between two instances are matched by PropertyName. Any
 * change in a wrapper is forwarded as one property-changed notification.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools
{
  #region CalibrationTestTools

  namespace CalibrationTestTools
  {
    /// <summary>
    /// Class for the main data for the ResistorBox
    /// </summary>
    public class ResistorBoxMainData : ObservableObject
    {
      #region Device Parameters

      /// <summary>
      /// Raw data properties in creation order; the wrappers in _properties are built over them.
      /// </summary>
      private List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();

      /// <summary>
      /// Null until InitializeData runs, so HasError, SerialNumber, GetResistorBoxRecord and the
      /// UpdateData methods need that call first.
      /// </summary>
      private IReadOnlyList<IValidatableDataProperty> _properties;

      /// <summary>
      /// Gets the properties
      /// </summary>
      public IReadOnlyList<IValidatableDataProperty> Properties
      {
        get { return _properties; }
      }

      public bool HasError
      {
        // True when at least one wrapped property reports validation errors.
        get { return Properties.Any(x => x.HasErrors); }
      }

      /// <summary>
      /// Gets the serial number
      /// </summary>
      public string SerialNumber
      {
        get { return GetSerialNumber(); }
      }

      #endregion

      #region Methods

      #region Data gathering

      /// <summary>
      /// Method to initialize the ResistorBox main data
      /// </summary>
      /// <param name="resistorBoxRecord"></param>
      public void InitializeData(ResistorBoxRecord resistorBoxRecord)
      {
        // Serial number
        _dataList.Add(new CalibrationToolStringProperty("Aquarius:SerialNumber", "SerialNumber", false, resistorBoxRecord.SerialNumber, 20));

        // Supplier
        _dataList.Add(new CalibrationToolStringProperty("Aquarius:Manufacturer", "Supplier", false, resistorBoxRecord.Supplier, 20));

        // Calibration certificate number
        _dataList.Add(new CalibrationToolStringProperty("Aquarius:CertificateNumber", "CertificateNumber", false, resistorBoxRecord.CertificateNumber, 20));

        // Latest certification date
        _dataList.Add(new CalibrationToolCertificateDateProperty("Aquarius:LastCertificationDate", "LastCertificationDate", false, resistorBoxRecord.LastCertificationDate));

        // Certified value at 10 kOhm
        _dataList.Add(new CalibrationToolResistorBoxNumberProperty("Aquarius:CertificedValueAt10kOhm", "CertifiedValue", false, resistorBoxRecord.CertifiedValue, 20));

        // Temperature coefficient
        _dataList.Add(new CalibrationToolResistorBoxNumberProperty("Aquarius:TemperatureCoefficientPPMC", "TemperatureCoefficient", false, resistorBoxRecord.TemperatureCoefficient, 20));

        // Uncertainty
        _dataList.Add(new CalibrationToolResistorBoxNumberProperty("Aquarius:UncertaintyResistorMOhm", "UncertaintyResistor", false, resistorBoxRecord.UncertaintyResistor ?? string.Empty, 20));

        // The wrapper is picked by type: the certificate date property goes into the date wrapper,
        // and every other item must derive from CalibrationToolBaseStringProperty or the cast
        // throws.
        var tempProperties = new List<IValidatableDataProperty>();
        foreach (var item in _dataList)
        {
          IValidatableDataProperty property;
          if (item is CalibrationToolCertificateDateProperty)
          {
            property = new SingleDateWithNameKeyProperty((CalibrationToolCertificateDateProperty)item);
          }
          else
          {
            property = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)item);
          }
          // Each wrapper forwards its changes through Data_PropertyChanged.
          property.PropertyChanged += Data_PropertyChanged;
          tempProperties.Add(property);
        }

        _properties = tempProperties;
      }

      private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // Raised under the handler's own name rather than the changed property's, so listeners
        // only learn that some field changed.
        RaisePropertyChanged(nameof(Data_PropertyChanged));
      }

      public void InitializeData()
      {
        // Blank values with the current time as certification date, used only to build the
        // property set for an empty box.
        ResistorBoxRecord resistorBoxRecord = new ResistorBoxRecord
        {
          SerialNumber = string.Empty,
          Supplier = string.Empty,
          CertificateNumber = string.Empty,
          LastCertificationDate = DateTime.Now,
          CertifiedValue = string.Empty,
          TemperatureCoefficient = string.Empty,
          UncertaintyResistor = string.Empty
        };

        InitializeData(resistorBoxRecord);
      }

      public void UpdateData()
      {
        // Defaults for a new entry; unlike the initialization values, the temperature coefficient
        // starts at "5".
        ResistorBoxRecord resistorBoxRecord = new ResistorBoxRecord
        {
          SerialNumber = string.Empty,
          Supplier = string.Empty,
          CertificateNumber = string.Empty,
          LastCertificationDate = DateTime.Now,
          CertifiedValue = string.Empty,
          TemperatureCoefficient = "5",
          UncertaintyResistor = string.Empty
        };

        UpdateData(resistorBoxRecord);
      }

      private void UpdateData(ResistorBoxRecord resistorBoxRecord)
      {
        // For each wrapper, its XmlAttributeName is looked up as a property of ResistorBoxRecord
        // and that value is pushed in before Reset; a name with no matching record property yields
        // null through the ?. chain. Example: the property whose XmlAttributeName is
        // TemperatureCoefficient receives "5" from the parameterless UpdateData.
        foreach (var item in _properties)
        {
          if (item is CalibrationToolSingleStringProperty)
          {
            var singleStringProperty = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
            var userProperty = resistorBoxRecord.GetType().GetProperty(singleStringProperty.XmlAttributeName)?.GetValue(resistorBoxRecord);

            singleStringProperty.UpdateValues((string)userProperty);
            ((CalibrationToolSingleStringProperty)item).Reset();
          }
          else if (item is SingleDateWithNameKeyProperty)
          {
            var singleDateWithNameKeyProperty = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
            var dateProperty = resistorBoxRecord.GetType().GetProperty(singleDateWithNameKeyProperty.XmlAttributeName)?.GetValue(resistorBoxRecord);

            singleDateWithNameKeyProperty.UpdateValues((DateTime?)dateProperty);
            ((SingleDateWithNameKeyProperty)item).Reset();
          }
        }
      }

      public void UpdateData(ResistorBoxMainData resistorBoxMainData)
      {
        foreach (var item in _properties)
        {
          if (item is CalibrationToolSingleStringProperty)
          {
            var singleStringProperty = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
            // Values are matched by PropertyName and copied from the source's NewValue; First
            // throws when the source has no property of that name, so both instances must be
            // initialized with the same property set.
            var gettingDataProperty = (SingleStringBaseProperty)resistorBoxMainData.Properties.First(x => x.PropertyName == singleStringProperty.PropertyName);
            singleStringProperty.UpdateValues(gettingDataProperty.NewValue);
            ((CalibrationToolSingleStringProperty)item).Reset();
          }
          else if (item is SingleDateWithNameKeyProperty)
          {
            var singleDateWithNameKeyProperty = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
            var gettingDataProperty = (SingleDateWithNameKeyProperty)resistorBoxMainData.Properties.First(x => x.PropertyName == singleDateWithNameKeyProperty.PropertyName);
            singleDateWithNameKeyProperty.UpdateValues(gettingDataProperty.NewValue);
            ((SingleDateWithNameKeyProperty)item).Reset();
          }
        }
      }

      #endregion

      #region Data saving

      public ResistorBoxRecord GetResistorBoxRecord()
      {
        ResistorBoxRecord resistorBoxRecord = new ResistorBoxRecord();
        var type = resistorBoxRecord.GetType();
        // Reverse of the private UpdateData: each wrapper's NewValue is set on the record property
        // named by its XmlAttributeName, and names with no record property are skipped.
        foreach (var item in _properties)
        {
          if (item is CalibrationToolSingleStringProperty)
          {
            var singleStringProperty = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
            type.GetProperty(singleStringProperty.XmlAttributeName)?.SetValue(resistorBoxRecord, singleStringProperty.NewValue);
          }
          else if (item is SingleDateWithNameKeyProperty)
          {
            var singleDateWithNameKeyProperty = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
            type.GetProperty(singleDateWithNameKeyProperty.XmlAttributeName)?.SetValue(resistorBoxRecord, singleDateWithNameKeyProperty.NewValue);
          }
        }

        // The three numeric fields are stored with "." as decimal separator whatever the current
        // culture; for example, with "," as separator, "10,5" becomes "10.5". These fields must be
        // non-null here for Replace to work.
        resistorBoxRecord.CertifiedValue = resistorBoxRecord.CertifiedValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
        resistorBoxRecord.TemperatureCoefficient = resistorBoxRecord.TemperatureCoefficient.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
        resistorBoxRecord.UncertaintyResistor = resistorBoxRecord.UncertaintyResistor.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");

        return resistorBoxRecord;
      }

      private string GetSerialNumber()
      {
        string serialNumber = string.Empty;
        // Finds the serial number by matching PropertyName against AquariusText.SerialNumber, and
        // returns an empty string when no property matches.
        var serialNumberProperty = Properties.FirstOrDefault(x => x.PropertyName == AquariusText.SerialNumber);

        if (serialNumberProperty != null)
        {
          serialNumber = ((CalibrationToolSingleStringProperty)serialNumberProperty).NewValue;
        }

        return serialNumber;
      }

      #endregion

      #endregion
    }
  }

  #endregion
}
