/*
 * Wraps one micrometer adaptor's editable fields, held in a MicrometerAdaptorMainData, together
 * with a selection flag for use in a list. Loading, blanking, copying and record export are all
 * passed straight to the inner object. Any change it raises is raised again here, so one
 * subscriber on this object hears edits to any field.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
   public class MicrometerAdaptorData : ObservableObject
   {
      private bool _isSelected;
      /// <summary>
      /// Created with the object and never replaced, so the subscription made in the constructor
      /// holds for the object's lifetime. One of the InitializeData overloads must still run before
      /// HasError or export, because the inner property list is built there.
      /// </summary>
      private MicrometerAdaptorMainData _micrometerAdaptorMainData = new MicrometerAdaptorMainData();
      public MicrometerAdaptorMainData MicrometerAdaptorMainData { get { return _micrometerAdaptorMainData; } }
      public bool HasError { get { return MicrometerAdaptorMainData.HasError; } }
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

      public MicrometerAdaptorData()
      {
         _micrometerAdaptorMainData.PropertyChanged += Data_PropertyChanged;
      }

      private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // The name raised is this handler's own, not the changed field's, so listeners learn only
         // that something inside changed.
         RaisePropertyChanged(nameof(Data_PropertyChanged));
      }

      public void InitializeData(MicrometerAdaptorDataRecord micrometerAdaptorDataRecord)
      {
         _micrometerAdaptorMainData.InitializeData(micrometerAdaptorDataRecord.MicrometerAdapterRecord);
      }

      public void InitializeData()
      {
         _micrometerAdaptorMainData.InitializeData();
      }

      public void UpdateData()
      {
         _micrometerAdaptorMainData.UpdateData();
      }

      public void UpdateData(MicrometerAdaptorData micrometerAdaptorData)
      {
         _micrometerAdaptorMainData.UpdateData(micrometerAdaptorData.MicrometerAdaptorMainData);
      }

      public MicrometerAdaptorDataRecord GetMicrometerAdaptorDataRecord()
      {
         return new MicrometerAdaptorDataRecord
         {
            MicrometerAdapterRecord = _micrometerAdaptorMainData.GetMicrometerAdaptorRecord()
         };
      }
   }
}
