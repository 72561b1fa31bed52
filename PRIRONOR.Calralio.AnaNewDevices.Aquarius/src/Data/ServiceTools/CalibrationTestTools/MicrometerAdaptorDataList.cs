/*
 * Keeps the list of micrometer adaptors in memory, loaded from and saved back to one PdkDb file
 * under the certificate export storage path. A separate buffer, _selectedMicrometerAdaptor, holds
 * the values being entered. UpdateSelectedMicrometerAdaptor fills it blank or from the ticked
 * item, and SaveSelectedMicrometerAdaptorAndGenerateXml commits it in the mode recorded by that
 * call. Entries are matched by serial number, so a save that clashes with another entry's serial
 * overwrites that entry. InitializeData must run first.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
   public class MicrometerAdaptorDataList : ObservableObject
   {
      private List<MicrometerAdaptorData> _micrometerAdaptorDataList = new List<MicrometerAdaptorData>();
      /// <summary>
      /// The buffer is not a member of the list; it is null until InitializeData creates it.
      /// </summary>
      private MicrometerAdaptorData _selectedMicrometerAdaptor;
      /// <summary>
      /// Set only by UpdateSelectedMicrometerAdaptor and read by the duplicate checks and by save,
      /// so it must be set before saving.
      /// </summary>
      private CalibrationToolManagmentDataFunction _currentFunction;

      public MicrometerAdaptorData SelectedMicrometerAdaptor { get { return _selectedMicrometerAdaptor; } }
      public List<MicrometerAdaptorData> List { get { return _micrometerAdaptorDataList; } }
      private string _path { get { return CommonBaseConstants.CertificateExportStoragePath; } }
      private string _fullPath { get { return Path.Combine(_path, AquariusConstants.CalibrationToolMicrometerAdaptorInputFileName); } }
      public bool IsMicrometerAdaptorSelected { get { return List.Any(x => x.IsSelected); } }
      public bool SelectedItemHasSameExistingSerialNumber
      {
         get
         {
            // For a new entry, any item with the buffer's serial counts as a clash: a buffer
            // serial "A1" against list serials "A1" and "B2" gives true.
            if(_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
            {
               return List.Any(x => x.MicrometerAdaptorMainData.SerialNumber == _selectedMicrometerAdaptor.MicrometerAdaptorMainData.SerialNumber);
            }
            else if(_currentFunction == CalibrationToolManagmentDataFunction.Edit)
            {
               // While editing, the ticked item is the one being edited, so it is excluded; only
               // another item with the same serial counts.
               return List.Any(x => x.MicrometerAdaptorMainData.SerialNumber == _selectedMicrometerAdaptor.MicrometerAdaptorMainData.SerialNumber && !x.IsSelected);
            }
            return false;
         }
      }

      public void InitializeData()
      {
         // Starts from an empty record array, so a missing file yields an empty list rather than a
         // null loop.
         var calibrationToolMicrometerAdaptorInputRecord = new CalibrationToolMicrometerAdaptorInputRecord { MicrometerAdaptorDataRecord = new MicrometerAdaptorDataRecord[] { } };
         if(File.Exists(_fullPath))
         {
            var pdkdb = PdkDbUtility.LoadPdkDb(_fullPath);
            // The first resource in the file is cast to the input record type; a resource of any
            // other type makes the cast throw.
            calibrationToolMicrometerAdaptorInputRecord = (CalibrationToolMicrometerAdaptorInputRecord)pdkdb.resources[0];
         }
         _micrometerAdaptorDataList = GetInitializedData(calibrationToolMicrometerAdaptorInputRecord.MicrometerAdaptorDataRecord);
         // The buffer starts with blank serial number and supplier fields and uses the same change
         // handler as the list items.
         _selectedMicrometerAdaptor = new MicrometerAdaptorData();
         _selectedMicrometerAdaptor.InitializeData();
         _selectedMicrometerAdaptor.PropertyChanged += SelectedMicrometerAdaptor_PropertyChanged;
      }

      private List<MicrometerAdaptorData> GetInitializedData(MicrometerAdaptorDataRecord[] micrometerAdaptorDataRecord)
      {
         var micrometerAdaptorDataList = new List<MicrometerAdaptorData>();
         foreach(var record in micrometerAdaptorDataRecord)
         {
            var micrometerAdaptorData = new MicrometerAdaptorData();
            micrometerAdaptorData.InitializeData(record);
            micrometerAdaptorData.PropertyChanged += SelectedMicrometerAdaptor_PropertyChanged;
            micrometerAdaptorDataList.Add(micrometerAdaptorData);
         }
         return micrometerAdaptorDataList;
      }

      private void SelectedMicrometerAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         RaisePropertyChanged(nameof(SelectedMicrometerAdaptor_PropertyChanged));
      }

      public void UpdateSelectedMicrometerAdaptor(CalibrationToolManagmentDataFunction function)
      {
         _currentFunction = function;
         switch(function)
         {
            case CalibrationToolManagmentDataFunction.CreateNew:
               _selectedMicrometerAdaptor.UpdateData();
               break;
            case CalibrationToolManagmentDataFunction.Edit:
               var micrometerAdaptorData = GetSelectedMicrometerAdaptor();
               // With nothing ticked, the buffer keeps whatever values it held before.
               if(micrometerAdaptorData != null)
               {
                  _selectedMicrometerAdaptor.UpdateData(micrometerAdaptorData);
               }
               break;
         }
      }

      public MicrometerAdaptorData GetSelectedMicrometerAdaptor()
      {
         return List.FirstOrDefault(x => x.IsSelected);
      }

      public void SaveSelectedMicrometerAdaptorAndGenerateXml()
      {
         // A mode other than create or edit leaves the list unchanged but still writes the file.
         switch(_currentFunction)
         {
            case CalibrationToolManagmentDataFunction.CreateNew:
               AddNewMicrometerAdaptor();
               break;

            case CalibrationToolManagmentDataFunction.Edit:
               UpdateExistingMicrometerAdaptor();
               break;
         }
         GenerateXml();
      }

      private void AddNewMicrometerAdaptor()
      {
         // If the serial is already present, the buffer is copied onto that entry and the method
         // stops, so create never adds a second entry with that serial.
         if(SelectedItemHasSameExistingSerialNumber)
         {
            var existingMicrometerAdaptor = GetExistingMicrometerAdaptor();
            if(existingMicrometerAdaptor != null)
            {
               existingMicrometerAdaptor.UpdateData(_selectedMicrometerAdaptor);
               return;
            }
         }
         // The values go into a fresh object rather than the buffer itself, so later edits to the
         // buffer don't alter the stored entry.
         var micrometerAdaptorData = new MicrometerAdaptorData();
         micrometerAdaptorData.InitializeData();
         micrometerAdaptorData.UpdateData(_selectedMicrometerAdaptor);
         micrometerAdaptorData.PropertyChanged += SelectedMicrometerAdaptor_PropertyChanged;
         _micrometerAdaptorDataList.Add(micrometerAdaptorData);
      }

      private void UpdateExistingMicrometerAdaptor()
      {
         // If the edited serial matches a different entry, that entry takes the edited values and
         // the ticked entry is removed, merging the two into one.
         if(SelectedItemHasSameExistingSerialNumber)
         {
            GetExistingMicrometerAdaptor().UpdateData(_selectedMicrometerAdaptor);
            _micrometerAdaptorDataList.Remove(GetSelectedMicrometerAdaptor());
         }
         else
         {
            GetSelectedMicrometerAdaptor()?.UpdateData(_selectedMicrometerAdaptor);
         }
      }

      private MicrometerAdaptorData GetExistingMicrometerAdaptor()
      {
         if(_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
         {
            return List.FirstOrDefault(x => x.MicrometerAdaptorMainData.SerialNumber == _selectedMicrometerAdaptor.MicrometerAdaptorMainData.SerialNumber);
         }
         else if(_currentFunction == CalibrationToolManagmentDataFunction.Edit)
         {
            return List.FirstOrDefault(x => x.MicrometerAdaptorMainData.SerialNumber == _selectedMicrometerAdaptor.MicrometerAdaptorMainData.SerialNumber && !x.IsSelected);
         }
         return null;
      }

      public void DeleteSelectedMicrometerAdaptorAndGenerateXml()
      {
         // With nothing ticked, Remove receives null, finds no match, and the unchanged list is
         // still written.
         _micrometerAdaptorDataList.Remove(GetSelectedMicrometerAdaptor());
         GenerateXml();
      }

      private void GenerateXml()
      {
         // The folder is created on first save so the file has somewhere to go.
         if(!Directory.Exists(_path))
         {
            Directory.CreateDirectory(_path);
         }

         var calibrationToolMicrometerAdaptorInputRecord = new CalibrationToolMicrometerAdaptorInputRecord();
         calibrationToolMicrometerAdaptorInputRecord.MicrometerAdaptorDataRecord = GetMicrometerAdaptorDataRecords();
         var genericRecordList = new List<IGenericRecord> { calibrationToolMicrometerAdaptorInputRecord };
         // The file holds exactly one resource, the record built above, which InitializeData reads
         // back as resources[0].
         var pdkdb = new pdkdb { resources = genericRecordList.ToArray<object>() };

         PdkDbUtility.SavePdkDb(pdkdb, _fullPath);
      }

      private MicrometerAdaptorDataRecord[] GetMicrometerAdaptorDataRecords()
      {
         var micrometerAdaptorDataRecords = new List<MicrometerAdaptorDataRecord>();
         foreach(var item in _micrometerAdaptorDataList)
         {
            micrometerAdaptorDataRecords.Add(item.GetMicrometerAdaptorDataRecord());
         }
         return micrometerAdaptorDataRecords.ToArray();
      }
   }
}
