/*
 * Holds the editable fields of one micrometer adaptor, serial number and supplier, as validatable
 * property wrappers that callers read through Properties. InitializeData builds the wrappers from
 * a stored record. The other methods move values into the fields either from a record, by
 * reflection on each field's XmlAttributeName, or from another instance, matched by PropertyName.
 * GetMicrometerAdaptorRecord reverses the load for saving. InitializeData must run before any
 * other member, because Properties is null until then.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
   public class MicrometerAdaptorMainData : ObservableObject
   {
      /// <summary>
      /// Wrappers handed to callers; each one wraps the entry of _dataList at the same position.
      /// </summary>
      private IReadOnlyList<IValidatableDataProperty> _properties;
      /// <summary>
      /// The underlying field objects; they carry the XML attribute name used for reflection.
      /// </summary>
      private List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();

      public IReadOnlyList<IValidatableDataProperty> Properties { get { return _properties; } }
      /// <summary>
      /// Throws if read before InitializeData, because Properties is still null.
      /// </summary>
      public bool HasError { get { return Properties.Any(x => x.HasErrors); } }
      public string SerialNumber { get { return GetSerialNumber(); } }

      public void InitializeData(MicrometerAdaptorRecord micrometerAdaptorRecord)
      {
         // Each field is seeded from the matching record value; fields are appended, so their
         // order here is the order of Properties.
         _dataList.Add(new CalibrationToolStringProperty("Aquarius:SerialNumber", "SerialNumber", false, micrometerAdaptorRecord.SerialNumber, 20));
         _dataList.Add(new CalibrationToolStringProperty("Aquarius:Manufacturer", "Supplier", false, micrometerAdaptorRecord.Supplier, 20));
         var list = new List<IValidatableDataProperty>();
         foreach(var item in _dataList)
         {
            IValidatableDataProperty data;
            // Date fields get the date wrapper and every other field the single-string wrapper;
            // the cast in the else branch needs each other field to be a
            // CalibrationToolBaseStringProperty.
            if(item is CalibrationToolCertificateDateProperty)
            {
               data = new SingleDateWithNameKeyProperty((CalibrationToolCertificateDateProperty)item);
            }
            else
            {
               data = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)item);
            }
            // Every wrapper reports through one handler, which raises a general change on this
            // object.
            data.PropertyChanged += Data_PropertyChanged;
            list.Add(data);
         }
         _properties = list;
      }

      private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         RaisePropertyChanged(nameof(Data_PropertyChanged));
      }

      public void InitializeData()
      {
         var micrometerAdaptorRecord = new MicrometerAdaptorRecord
         {
            SerialNumber = string.Empty,
            Supplier = string.Empty,
         };
         InitializeData(micrometerAdaptorRecord);
      }

      public void UpdateData()
      {
         var micrometerAdaptorRecord = new MicrometerAdaptorRecord
         {
            SerialNumber = string.Empty,
            Supplier = string.Empty,
         };
         // Blanks both fields by sending empty strings down the record path.
         UpdateData(micrometerAdaptorRecord);
      }

      private void UpdateData(MicrometerAdaptorRecord micrometerAdaptorRecord)
      {
         foreach(var item in _properties)
         {
            if(item is CalibrationToolSingleStringProperty)
            {
               var data = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
               // Looks up the record property named by the field's XmlAttributeName; if there is
               // none, the value becomes null and the field is updated with null.
               var recordProperty = micrometerAdaptorRecord.GetType().GetProperty(data.XmlAttributeName);
               var recordValue = recordProperty?.GetValue(micrometerAdaptorRecord);
               data.UpdateValues((string)recordValue);
               ((CalibrationToolSingleStringProperty)item).Reset();
            }
            else if(item is SingleDateWithNameKeyProperty)
            {
               var data = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
               var recordProperty = micrometerAdaptorRecord.GetType().GetProperty(data.XmlAttributeName);
               var recordValue = recordProperty?.GetValue(micrometerAdaptorRecord);
               // Date fields read a nullable DateTime from the record in the same way.
               data.UpdateValues((System.DateTime?)recordValue);
               ((SingleDateWithNameKeyProperty)item).Reset();
            }
         }
      }

      public void UpdateData(MicrometerAdaptorMainData micrometerAdaptorMainData)
      {
         foreach(var item in _properties)
         {
            if(item is CalibrationToolSingleStringProperty)
            {
               var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
               // The source field is matched by PropertyName and its NewValue is copied; First
               // throws if the source has no field of that name.
               var dataValue = ((SingleStringBaseProperty)micrometerAdaptorMainData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;
               property.UpdateValues(dataValue);
               ((CalibrationToolSingleStringProperty)item).Reset();
            }
            else if(item is SingleDateWithNameKeyProperty)
            {
               var property = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
               var dataValue = ((SingleDateWithNameKeyProperty)micrometerAdaptorMainData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;
               property.UpdateValues(dataValue);
               ((SingleDateWithNameKeyProperty)item).Reset();
            }
         }
      }

      public MicrometerAdaptorRecord GetMicrometerAdaptorRecord()
      {
         var micrometerAdaptorRecord = new MicrometerAdaptorRecord();
         var micrometerAdaptorRecordType = micrometerAdaptorRecord.GetType();
         foreach(var item in _properties)
         {
            if(item is CalibrationToolSingleStringProperty)
            {
               var data = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)item).Property;
               // Writes each field's NewValue into the record property named by XmlAttributeName;
               // the null check skips fields with no matching record property.
               micrometerAdaptorRecordType.GetProperty(data.XmlAttributeName)?.SetValue(micrometerAdaptorRecord, data.NewValue);
            }
            else if(item is SingleDateWithNameKeyProperty)
            {
               var data = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)item).Property;
               micrometerAdaptorRecordType.GetProperty(data.XmlAttributeName)?.SetValue(micrometerAdaptorRecord, data.NewValue);
            }
         }
         return micrometerAdaptorRecord;
      }

      private string GetSerialNumber()
      {
         var serialNumber = string.Empty;
         // Matched against the AquariusText.SerialNumber text, so a field's PropertyName must
         // equal that text for the list's duplicate checks to see a serial.
         var property = Properties.FirstOrDefault(x => x.PropertyName == AquariusText.SerialNumber);
         if(property != null)
         {
            serialNumber = ((CalibrationToolSingleStringProperty)property).NewValue;
         }
         // Returns an empty string when no field matches, and that compares equal to any other
         // entry that also lacks one.
         return serialNumber;
      }
   }
}
