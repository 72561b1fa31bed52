/*
 * Pairs a micrometer's main data with its reference data and a selection flag. Loading, blanking,
 * copying and record export go to both parts, main first. Changes from either part are raised
 * again here, and HasError is true when either part reports an error.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
   public class MicrometerData : ObservableObject
   {
      private bool _isSelected;
      private MicrometerMainData _micrometerMainData = new MicrometerMainData();
      /// <summary>
      /// Both parts are created with the object and subscribed in the constructor, so neither is
      /// ever replaced.
      /// </summary>
      private MicrometerReferenceData _micrometerReferenceData = new MicrometerReferenceData();

      public MicrometerMainData MicrometerMainData { get { return _micrometerMainData; } }
      public MicrometerReferenceData MicrometerReferenceData { get { return _micrometerReferenceData; } }
      public bool HasError { get { return MicrometerMainData.HasError || MicrometerReferenceData.HasError; } }
      public bool IsSelected
      {
         get { return _isSelected; }
         set
         {
            if(_isSelected != value)
            {
               _isSelected = value;
               RaisePropertyChanged(nameof(IsSelected));
            }
         }
      }

      public MicrometerData()
      {
         _micrometerMainData.PropertyChanged += Data_PropertyChanged;
         _micrometerReferenceData.PropertyChanged += Data_PropertyChanged;
      }

      private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // The name raised is the handler's own, not the changed field's, so subscribers learn
         // only that one of the two parts changed.
         RaisePropertyChanged(nameof(Data_PropertyChanged));
      }

      public void InitializeData(MicrometerDataRecord micrometerDataRecord)
      {
         _micrometerMainData.InitializeData(micrometerDataRecord.MicrometerRecord);
         _micrometerReferenceData.InitializeData(micrometerDataRecord.MicrometerReferenceRecord);
      }

      public void InitializeData()
      {
         _micrometerMainData.InitializeData();
         _micrometerReferenceData.InitializeData();
      }

      public void UpdateData()
      {
         _micrometerMainData.UpdateData();
         _micrometerReferenceData.UpdateData();
      }

      public void UpdateData(MicrometerData micrometerData)
      {
         _micrometerMainData.UpdateData(micrometerData.MicrometerMainData);
         // Each part is copied only from the same part of the source micrometer.
         _micrometerReferenceData.UpdateData(micrometerData.MicrometerReferenceData);
      }

      public MicrometerDataRecord GetMicrometerDataRecord()
      {
         // The exported record carries both parts, so a saved micrometer keeps its reference
         // values alongside the main ones.
         return new MicrometerDataRecord
         {
            MicrometerRecord = _micrometerMainData.GetMicrometerRecord(),
            MicrometerReferenceRecord = _micrometerReferenceData.GetMicrometerReferenceRecord(),
         };
      }
   }
}
