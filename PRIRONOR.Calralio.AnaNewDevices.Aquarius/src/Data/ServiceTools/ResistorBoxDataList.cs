/*
 * Keeps the calibration tool's resistor box entries, loaded from and saved to a PDK database file,
 * plus one detached working copy that the editor works on. InitializeData reads the file and
 * builds both the list and the working copy. UpdateSelectedResistorBox sets the mode and fills the
 * copy, and SaveSelectedResistorBoxAndGenerateXml then merges the copy into the list according to
 * that mode and rewrites the file. Deletion removes the selected entry and also rewrites the file.
 * Changes in any entry or in the copy are forwarded as one property-changed notification from this
 * object.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools
{
  #region CalibrationTestTools

  namespace CalibrationTestTools
  {
    /// <summary>
    /// List of ResistorBox data for the Calibration Tool
    /// </summary>
    public class ResistorBoxDataList : ObservableObject
    {
      #region Device Parameters

      /// <summary>
      /// Working copy edited by the user; it is never itself put into the list, so edits reach the
      /// list only on save.
      /// </summary>
      private ResistorBoxData _selectedResistorBox;

      /// <summary>
      /// Mode set by UpdateSelectedResistorBox and read by the save path and the serial number
      /// checks; it keeps its default value until that call.
      /// </summary>
      private CalibrationToolManagmentDataFunction _currentFunction;

      /// <summary>
      /// Properties for the selected resistor box
      /// </summary>
      public ResistorBoxData SelectedResistorBox
      {
        get { return _selectedResistorBox; }
      }

      private List<ResistorBoxData> _resistorBoxDataList = new List<ResistorBoxData>();

      /// <summary>
      /// List of ResistorBox data to be imported in PDK  DB
      /// </summary>
      public List<ResistorBoxData> List
      {
        get { return _resistorBoxDataList; }
      }

      /// <summary>
      /// File path
      /// </summary>
      private string _path
      {
        get { return CommonBaseConstants.CertificateExportStoragePath; }
      }

      /// <summary>
      /// File full path
      /// </summary>
      private string _fullPath
      {
        // Both loading and saving use this one path, the certificate export storage folder
        // combined with the resistor box input file name.
        get { return Path.Combine(_path, AquariusConstants.CalibrationToolResistorBoxInputFileName); }
      }

      /// <summary>
      /// Gets if the new item has same serial number as an already existing item
      /// </summary>
      public bool SelectedItemHasSameExistingSerialNumber
      {
        get
        {
          // In CreateNew mode any entry with the copy's serial clashes; in Edit mode the selected
          // entry is excluded because it is the one being edited. Example: A (serial X, selected)
          // and B (serial Y); changing the copy of A to Y gives true, keeping X gives false. Any
          // other mode gives false.
          if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
          {
            return List.Any(x => x.ResistorBoxMainData.SerialNumber == _selectedResistorBox.ResistorBoxMainData.SerialNumber);
          }

          if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
          {
            return List.Any(x => (x.ResistorBoxMainData.SerialNumber == _selectedResistorBox.ResistorBoxMainData.SerialNumber) && !x.IsSelected);
          }

          return false;
        }
      }

      /// <summary>
      /// Gets if a resistor box of the list is selected
      /// </summary>
      public bool IsResistorBoxSelected
      {
        get { return List.Any(x => x.IsSelected); }
      }

      #endregion

      #region Methods

      #region Data gathering

      /// <summary>
      /// Method to get data
      /// </summary>
      public void InitializeData()
      {
        // Starts from an empty record array so that a missing file yields an empty list.
        CalibrationToolResistorBoxInputRecord resistorBoxRecordList = new CalibrationToolResistorBoxInputRecord { ResistorBoxDataRecord = new ResistorBoxDataRecord[0] };

        if (File.Exists(_fullPath))
        {
          var pdkDb = PdkDbUtility.LoadPdkDb(_fullPath);

          // Expects the first resource of the loaded database to be the resistor box input record;
          // the cast throws otherwise.
          resistorBoxRecordList = (CalibrationToolResistorBoxInputRecord)((object[])pdkDb.resources)[0];
        }

        // Replacing the list and the working copy discards any earlier selection and unsaved
        // edits.
        _resistorBoxDataList = GetInitializedData(resistorBoxRecordList.ResistorBoxDataRecord);
        _selectedResistorBox = new ResistorBoxData();
        _selectedResistorBox.InitializeData();
        // Subscribed after InitializeData, so the copy's own setup raises no forwarded
        // notification.
        _selectedResistorBox.PropertyChanged += SelectedResistorBox_PropertyChanged;
      }

      /// <summary>
      /// Method to output a list of ResistorBox data
      /// </summary>
      /// <returns></returns>
      private List<ResistorBoxData> GetInitializedData(ResistorBoxDataRecord[] resistorBoxDataRecord)
      {
        List<ResistorBoxData> resistorBoxesData = new List<ResistorBoxData>();

        // Each record becomes one entry, in file order, subscribed to the same forwarding handler.
        foreach (var item in resistorBoxDataRecord)
        {
          ResistorBoxData data = new ResistorBoxData();

          data.InitializeData(item);
          data.PropertyChanged += SelectedResistorBox_PropertyChanged;
          resistorBoxesData.Add(data);
        }
        return resistorBoxesData;
      }

      private void SelectedResistorBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // The notification carries the handler's own name, not the changed property's, so
        // listeners only learn that some entry or the copy changed.
        RaisePropertyChanged(nameof(SelectedResistorBox_PropertyChanged));
      }

      public void UpdateSelectedResistorBox(CalibrationToolManagmentDataFunction function)
      {
        // Stored before the switch so the later save and the serial checks use this mode, even for
        // None.
        _currentFunction = function;
        switch (function)
        {
          case CalibrationToolManagmentDataFunction.None:
            break;

          case CalibrationToolManagmentDataFunction.CreateNew:
            // Resets the working copy through its parameterless UpdateData to start a fresh entry.
            _selectedResistorBox.UpdateData();
            break;

          case CalibrationToolManagmentDataFunction.Edit:
            {
              var selectedResistorBox = GetSelectedResistorBox();

              // With no selected entry the working copy keeps its previous values.
              if (selectedResistorBox != null)
              {
                _selectedResistorBox.UpdateData(selectedResistorBox);
              }

              break;
            }
          default:
            break;
        }
      }

      /// <summary>
      /// Gets the selected ResistorBox
      /// </summary>
      /// <returns></returns>
      public ResistorBoxData GetSelectedResistorBox()
      {
        // Returns the first entry with IsSelected set, or null when none is.
        return List.FirstOrDefault(x => x.IsSelected);
      }

      #endregion

      #region Data saving

      public void SaveSelectedResistorBoxAndGenerateXml()
      {
        // Must follow UpdateSelectedResistorBox, since the stored mode decides whether the copy is
        // added or merged; for None or any other mode the list is left unchanged but the file is
        // still rewritten.
        switch (_currentFunction)
        {
          case CalibrationToolManagmentDataFunction.CreateNew:
            AddNewResistorBox();
            break;

          case CalibrationToolManagmentDataFunction.Edit:
            UpdateExistingResistorBox();
            break;
        }

        GenerateXml();
      }

      private void AddNewResistorBox()
      {
        // A new entry whose serial already exists overwrites that entry instead of adding a
        // duplicate.
        if (SelectedItemHasSameExistingSerialNumber)
        {
          var existingResistorBox = GetExistingResistorBox();

          if (existingResistorBox != null)
          {
            existingResistorBox.UpdateData(_selectedResistorBox);

            return;
          }
        }

        // Otherwise a fresh entry receives the copy's values, and the copy itself stays the
        // editor's working object.
        ResistorBoxData resistorBox = new ResistorBoxData();

        resistorBox.InitializeData();
        resistorBox.UpdateData(_selectedResistorBox);
        resistorBox.PropertyChanged += SelectedResistorBox_PropertyChanged;

        _resistorBoxDataList.Add(resistorBox);
      }

      private void UpdateExistingResistorBox()
      {
        // When the edited serial matches another, unselected entry, the edits go into that entry
        // and the selected one is removed, merging the two; the lookup is not null here because it
        // uses the same condition as the check.
        if (SelectedItemHasSameExistingSerialNumber)
        {
          var existingResistorBox = GetExistingResistorBox();

          existingResistorBox.UpdateData(_selectedResistorBox);

          _resistorBoxDataList.Remove(GetSelectedResistorBox());
        }
        else
        {
          // With no entry selected nothing is updated.
          GetSelectedResistorBox()?.UpdateData(_selectedResistorBox);
        }
      }

      private ResistorBoxData GetExistingResistorBox()
      {
        // Mirrors the conditions of SelectedItemHasSameExistingSerialNumber, so it returns the
        // entry that made that check true; other modes return null.
        switch (_currentFunction)
        {
          case CalibrationToolManagmentDataFunction.CreateNew:
            return List.FirstOrDefault(x => x.ResistorBoxMainData.SerialNumber == _selectedResistorBox.ResistorBoxMainData.SerialNumber);

          case CalibrationToolManagmentDataFunction.Edit:
            return List.FirstOrDefault(x => (x.ResistorBoxMainData.SerialNumber == _selectedResistorBox.ResistorBoxMainData.SerialNumber) && !x.IsSelected);

          default:
            break;
        }

        return null;
      }

      public void DeleteSelectedResistorBoxAndGenerateXml()
      {
        // When nothing is selected, Remove gets null and removes nothing, but the file is still
        // rewritten.
        _resistorBoxDataList.Remove(GetSelectedResistorBox());
        GenerateXml();
      }

      /// <summary>
      /// Generate an XML file
      /// </summary>
      private void GenerateXml()
      {
        // Creates the folder first so that saving into a storage path that does not yet exist can
        // succeed.
        if (!Directory.Exists(_path))
        {
          Directory.CreateDirectory(_path);
        }

        // The database holds a single resource, the record with every entry in list order, which
        // is what InitializeData reads back at index 0.
        var resources = new List<IGenericRecord>();

        CalibrationToolResistorBoxInputRecord resistorBoxList = new CalibrationToolResistorBoxInputRecord
        {
          ResistorBoxDataRecord = GetResistorBoxDataRecords()
        };

        resources.Add(resistorBoxList);

        pdkdb pdkDB = new pdkdb
        {
          resources = resources.ToArray()
        };

        PdkDbUtility.SavePdkDb(pdkDB, _fullPath);
      }

      private ResistorBoxDataRecord[] GetResistorBoxDataRecords()
      {
        List<ResistorBoxDataRecord> resistorBoxDataRecordList = new List<ResistorBoxDataRecord>();

        foreach (ResistorBoxData item in _resistorBoxDataList)
        {
          resistorBoxDataRecordList.Add(item.GetResistorBoxDataRecord());
        }

        return resistorBoxDataRecordList.ToArray();
      }

      #endregion

      #endregion
    }
  }

  #endregion
}
