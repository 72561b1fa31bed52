/*
 * Keeps the multimeter rows loaded from a pdkdb file in the certificate export folder, plus one
 * separate editing buffer (`_selectedMultiMeter`) that is filled, edited and then committed into
 * the rows. `InitializeData` must run first: it loads the rows, or starts with none when the file
 * is absent, and creates the buffer. `UpdateSelectedMultiMeter` stores the current function
 * (CreateNew or Edit) and fills the buffer. `SaveSelectedMultiMeterAndGenerateXml` later uses that
 * stored function to add or merge the buffer into the rows, then writes every row back to the
 * file. Property changes on any row or on the buffer are re-raised as one notification from this
 * list.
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
    public class MultiMeterDataList : ObservableObject
    {
        /// <summary>
        /// `InitializeData` replaces this field with a new list, so a reference obtained from
        /// `List` before that call still points to the old list.
        /// </summary>
        private List<MultiMeterData> _multiMeterDataList = new List<MultiMeterData>();
        /// <summary>
        /// Null until `InitializeData` creates it. It is a separate object from every row, and
        /// saving copies its values into a row instead of inserting it.
        /// </summary>
        private MultiMeterData _selectedMultiMeter;
        /// <summary>
        /// Set only by `UpdateSelectedMultiMeter`. The serial-number checks and the save step both
        /// branch on it, so it must be set before saving.
        /// </summary>
        private CalibrationToolManagmentDataFunction _currentFunction;

        public MultiMeterData SelectedMultiMeter
        {
            get { return _selectedMultiMeter; }
        }

        public List<MultiMeterData> List
        {
            get { return _multiMeterDataList; }
        }

        private string _path
        {
            get { return CommonBaseConstants.CertificateExportStoragePath; }
        }

        private string _fullPath
        {
            get { return Path.Combine(_path, AquariusConstants.CalibrationToolMultiMeterInputFileName); }
        }

        /// <summary>
        /// In CreateNew, any row with the buffer's serial counts as a clash. In Edit, the row being
        /// edited (IsSelected) is excluded, so keeping its own serial is not a clash. Example: rows
        /// "A" (selected) and "B". Editing with serial "A" gives false, and changing it to "B"
        /// gives true. Any other function gives false.
        /// </summary>
        public bool SelectedItemHasSameExistingSerialNumber
        {
            get
            {
                if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                {
                    return List.Any(x => x.DigitalMultiMeterData.SerialNumber == _selectedMultiMeter.DigitalMultiMeterData.SerialNumber);
                }
                else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                {
                    return List.Any(x => x.DigitalMultiMeterData.SerialNumber == _selectedMultiMeter.DigitalMultiMeterData.SerialNumber && !x.IsSelected);
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsMultiMeterSelected
        {
            get { return List.Any(x => x.IsSelected); }
        }

        /// <summary>
        /// The record starts with an empty array, so a missing file yields an empty list instead of
        /// a null one.
        /// </summary>
        public void InitializeData()
        {
            CalibrationToolMultiMeterInputRecord calibrationToolMultiMeterInputRecord = new CalibrationToolMultiMeterInputRecord() { MultiMeterDataRecord = new MultiMeterDataRecord[0] };

            if (File.Exists(_fullPath))
            {
                // Only `resources[0]` is read and cast to the multimeter record, matching the
                // single-resource layout that `GenerateXml` writes.
                calibrationToolMultiMeterInputRecord = (CalibrationToolMultiMeterInputRecord)((pdkdb)PdkDbUtility.LoadPdkDb(_fullPath)).resources[0];
            }

            _multiMeterDataList = GetInitializedData(calibrationToolMultiMeterInputRecord.MultiMeterDataRecord);

            _selectedMultiMeter = new MultiMeterData();
            _selectedMultiMeter.InitializeData();
            _selectedMultiMeter.PropertyChanged += SelectedMultiMeter_PropertyChanged;
        }

        /// <summary>
        /// Builds one row per record in file order. Each row is subscribed so that edits made in
        /// the rows bubble up through this list.
        /// </summary>
        private List<MultiMeterData> GetInitializedData(MultiMeterDataRecord[] multiMeterDataRecord)
        {
            List<MultiMeterData> multiMeterDataList = new List<MultiMeterData>();

            foreach (var multiMeterData in multiMeterDataRecord)
            {
                MultiMeterData multiMeterDataRow = new MultiMeterData();
                multiMeterDataRow.InitializeData(multiMeterData);
                multiMeterDataRow.PropertyChanged += SelectedMultiMeter_PropertyChanged;
                multiMeterDataList.Add(multiMeterDataRow);
            }

            return multiMeterDataList;
        }

        /// <summary>
        /// Re-raises under a fixed name instead of `e.PropertyName`, so listeners learn only that
        /// something changed.
        /// </summary>
        private void SelectedMultiMeter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("SelectedMultiMeter_PropertyChanged");
        }

        /// <summary>
        /// The function is stored even when it is neither CreateNew nor Edit; in that case the
        /// buffer is left untouched.
        /// </summary>
        public void UpdateSelectedMultiMeter(CalibrationToolManagmentDataFunction function)
        {
            _currentFunction = function;

            switch (function)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    {
                        _selectedMultiMeter.UpdateData();
                        break;
                    }
                case CalibrationToolManagmentDataFunction.Edit:
                    {
                        // If no row is selected, the buffer keeps whatever it held before.
                        MultiMeterData multiMeterDataRow = GetSelectedMultiMeter();

                        if (multiMeterDataRow != null)
                        {
                            _selectedMultiMeter.UpdateData(multiMeterDataRow);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected. If several rows are selected, only the first is
        /// used.
        /// </summary>
        public MultiMeterData GetSelectedMultiMeter()
        {
            return List.FirstOrDefault(x => x.IsSelected);
        }

        /// <summary>
        /// Relies on the function stored by the last `UpdateSelectedMultiMeter` call. The file is
        /// written even when neither branch runs.
        /// </summary>
        public void SaveSelectedMultiMeterAndGenerateXml()
        {
            switch (_currentFunction)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    {
                        AddNewMultiMeter();
                        break;
                    }
                case CalibrationToolManagmentDataFunction.Edit:
                    {
                        UpdateExistingMultiMeter();
                        break;
                    }
            }

            GenerateXml();
        }

        /// <summary>
        /// When a row already has the buffer's serial, that row is overwritten instead of adding a
        /// duplicate. Otherwise a new row object is initialized, filled from the buffer, subscribed
        /// and appended, and the buffer stays the editing object.
        /// </summary>
        private void AddNewMultiMeter()
        {
            if (SelectedItemHasSameExistingSerialNumber)
            {
                MultiMeterData existingMultiMeter = GetExistingMultiMeter();

                if (existingMultiMeter != null)
                {
                    existingMultiMeter.UpdateData(_selectedMultiMeter);
                    return;
                }
            }

            MultiMeterData multiMeter = new MultiMeterData();
            multiMeter.InitializeData();
            multiMeter.UpdateData(_selectedMultiMeter);
            multiMeter.PropertyChanged += SelectedMultiMeter_PropertyChanged;
            _multiMeterDataList.Add(multiMeter);
        }

        /// <summary>
        /// If the new serial matches another row, that row takes the buffer's values and the edited
        /// row is removed, merging the two. Example: changing the selected "A" to "B" overwrites
        /// row "B" and drops row "A". Otherwise the selected row is updated in place, and nothing
        /// happens if none is selected.
        /// </summary>
        private void UpdateExistingMultiMeter()
        {
            if (SelectedItemHasSameExistingSerialNumber)
            {
                GetExistingMultiMeter().UpdateData(_selectedMultiMeter);
                _multiMeterDataList.Remove(GetSelectedMultiMeter());
            }
            else
            {
                MultiMeterData selectedMultiMeterRow = GetSelectedMultiMeter();

                if (selectedMultiMeterRow != null)
                {
                    selectedMultiMeterRow.UpdateData(_selectedMultiMeter);
                }
            }
        }

        /// <summary>
        /// Uses the same predicates as `SelectedItemHasSameExistingSerialNumber`, so when that
        /// property is true this returns a row.
        /// </summary>
        private MultiMeterData GetExistingMultiMeter()
        {
            if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
            {
                return List.FirstOrDefault(x => x.DigitalMultiMeterData.SerialNumber == _selectedMultiMeter.DigitalMultiMeterData.SerialNumber);
            }
            else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
            {
                return List.FirstOrDefault(x => x.DigitalMultiMeterData.SerialNumber == _selectedMultiMeter.DigitalMultiMeterData.SerialNumber && !x.IsSelected);
            }

            return null;
        }

        public void DeleteSelectedMultiMeterAndGenerateXml()
        {
            // With no selection, `List<T>.Remove(null)` finds nothing and leaves the list
            // unchanged, but the file is still rewritten.
            _multiMeterDataList.Remove(GetSelectedMultiMeter());
            GenerateXml();
        }

        /// <summary>
        /// Wraps all rows in one record, stored as the only resource, which is the layout
        /// `InitializeData` reads back.
        /// </summary>
        private void GenerateXml()
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            CalibrationToolMultiMeterInputRecord calibrationToolMultiMeterInputRecord = new CalibrationToolMultiMeterInputRecord();
            calibrationToolMultiMeterInputRecord.MultiMeterDataRecord = GetMultiMeterDataRecords();

            List<IGenericRecord> _recordList = new List<IGenericRecord>();
            _recordList.Add(calibrationToolMultiMeterInputRecord);

            PdkDbUtility.SavePdkDb(new pdkdb { resources = _recordList.ToArray<object>() }, _fullPath);
        }

        /// <summary>
        /// Keeps the list order, so rows reload in the same order.
        /// </summary>
        private MultiMeterDataRecord[] GetMultiMeterDataRecords()
        {
            List<MultiMeterDataRecord> multiMeterDataRecordList = new List<MultiMeterDataRecord>();

            foreach (var multiMeter in _multiMeterDataList)
            {
                multiMeterDataRecordList.Add(multiMeter.GetMultiMeterDataRecord());
            }

            return multiMeterDataRecordList.ToArray();
        }
    }
}
