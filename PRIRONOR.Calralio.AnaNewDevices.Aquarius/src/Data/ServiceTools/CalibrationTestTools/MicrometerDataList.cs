/*
 * Keeps the list of stored micrometer entries plus one separate scratch entry that is edited
 * before being applied to the list. InitializeData loads the list from the export file, or starts
 * it empty, and creates the scratch entry. UpdateSelectedMicrometer records the current mode and
 * fills the scratch entry with blanks or with the selected list entry.
 * SaveSelectedMicrometerAndGenerateXml applies the scratch entry according to that mode and then
 * rewrites the whole file, and DeleteSelectedMicrometerAndGenerateXml removes the selected entry
 * and rewrites it too. InitializeData must run before the other calls, because the scratch entry
 * is null until then.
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
    public class MicrometerDataList : ObservableObject
    {
        #region [ Private Members ]
        /// <summary>
        /// Replaced by a new list on every InitializeData call, so a reference taken earlier
        /// through List no longer reflects later loads.
        /// </summary>
        private List<MicrometerData> _micrometerDataList = new List<MicrometerData>();
        /// <summary>
        /// The scratch entry. It is not part of _micrometerDataList and is only copied into it on
        /// save.
        /// </summary>
        private MicrometerData _selectedMicrometer;
        /// <summary>
        /// Set only by UpdateSelectedMicrometer. The save path and both serial-number lookups
        /// branch on it.
        /// </summary>
        private CalibrationToolManagmentDataFunction _currentFunction;
        #endregion

        #region [ Public Properties ]
        public MicrometerData SelectedMicrometer
        {
            get { return _selectedMicrometer; }
        }

        /// <summary>
        /// Returns the backing list itself, so changes a caller makes through it are what
        /// GenerateXml writes out.
        /// </summary>
        public List<MicrometerData> List
        {
            get { return _micrometerDataList; }
        }

        private string _path
        {
            get { return CommonBaseConstants.CertificateExportStoragePath; }
        }

        private string _fullPath
        {
            get { return Path.Combine(_path, AquariusConstants.CalibrationToolMicrometerInputFileName); }
        }

        /// <summary>
        /// In CreateNew mode every entry counts. In Edit mode the selected entry is excluded so it
        /// does not match itself. Example: while editing selected entry "A" with the scratch serial
        /// still "A", the result is false unless some other entry also has serial "A".
        /// </summary>
        public bool SelectedItemHasSameExistingSerialNumber
        {
            get
            {
                if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                    return List.Any(x => x.MicrometerMainData.SerialNumber == _selectedMicrometer.MicrometerMainData.SerialNumber);
                else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                    return List.Any(x => x.MicrometerMainData.SerialNumber == _selectedMicrometer.MicrometerMainData.SerialNumber && !x.IsSelected);
                else
                    return false;
            }
        }

        public bool IsMicrometerSelected
        {
            get { return List.Any(x => x.IsSelected); }
        } 
        #endregion

        #region [ Methods ]
        public void InitializeData()
        {
            CalibrationToolMicrometerInputRecord calibrationToolMicrometerInputRecord = new CalibrationToolMicrometerInputRecord()
            {
                MicrometerDataRecord = new MicrometerDataRecord[0]
            };

            // If the file exist get the data from it, if not create new data
            if (File.Exists(_fullPath))
            {
                // Reads the first element of the loaded resources array, which matches GenerateXml
                // writing exactly one record there.
                calibrationToolMicrometerInputRecord = (CalibrationToolMicrometerInputRecord)((object[])PdkDbUtility.LoadPdkDb(_fullPath).resources)[0];
            }

            // Entries built here get the same change handler as the scratch entry, so edits
            // anywhere surface as one notification.
            _micrometerDataList = GetInitializedData(calibrationToolMicrometerInputRecord.MicrometerDataRecord);
            _selectedMicrometer = new MicrometerData();
            _selectedMicrometer.InitializeData();
            _selectedMicrometer.PropertyChanged += new PropertyChangedEventHandler(SelectedMicrometer_PropertyChanged);
        }

        private List<MicrometerData> GetInitializedData(MicrometerDataRecord[] micrometerDataRecord)
        {
            var resultList = new List<MicrometerData>();
            foreach (var item in micrometerDataRecord)
            {
                var micrometerData = new MicrometerData();
                micrometerData.InitializeData(item);
                micrometerData.PropertyChanged += new PropertyChangedEventHandler(SelectedMicrometer_PropertyChanged);
                resultList.Add(micrometerData);
            }
            return resultList;
        }

        /// <summary>
        /// Used both for the scratch entry and for every list entry. It forwards any nested change
        /// under one fixed event name, whichever entry raised it.
        /// </summary>
        private void SelectedMicrometer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("SelectedMicrometer_PropertyChanged");
        }

        /// <summary>
        /// CreateNew clears the scratch entry. Edit copies the selected list entry into it, and
        /// with nothing selected the scratch entry keeps its previous contents. Any other value
        /// only stores the mode.
        /// </summary>
        public void UpdateSelectedMicrometer(CalibrationToolManagmentDataFunction function)
        {
            _currentFunction = function;
            switch (function)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    _selectedMicrometer.UpdateData();
                    break;
                case CalibrationToolManagmentDataFunction.Edit:
                    var existing = GetSelectedMicrometer();
                    if (existing != null)
                    {
                        _selectedMicrometer.UpdateData(existing);
                    }
                    break;
                default:
                    break;
            }
        }

        public MicrometerData GetSelectedMicrometer()
        {
            return List.FirstOrDefault(x => x.IsSelected);
        }

        /// <summary>
        /// In any mode other than CreateNew or Edit the list is left unchanged, but the file is
        /// still rewritten.
        /// </summary>
        public void SaveSelectedMicrometerAndGenerateXml()
        {
            switch (_currentFunction)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    AddNewMicrometer();
                    break;
                case CalibrationToolManagmentDataFunction.Edit:
                    UpdateExistingMicrometer();
                    break;
            }
            //At the end always regenerate 
            this.GenerateXml();
        }

        private void AddNewMicrometer()
        {
            // A serial number that already exists overwrites the first entry with that number
            // instead of adding a duplicate. Example: the list holds "X1" and the scratch entry
            // holds "X1", so the stored "X1" takes the scratch values and the count stays the
            // same.
            if (SelectedItemHasSameExistingSerialNumber)
            {
                var existingMicrometer = GetExistingMicrometer();
                if (existingMicrometer != null)
                {
                    existingMicrometer.UpdateData(_selectedMicrometer);
                    return;
                }
            }

            // A fresh object is added, not the scratch entry itself, so later edits to the scratch
            // entry do not leak into the list. It gets the same change handler as entries loaded
            // from file.
            MicrometerData newMicrometer = new MicrometerData();
            newMicrometer.InitializeData();
            newMicrometer.UpdateData(_selectedMicrometer);
            newMicrometer.PropertyChanged += new PropertyChangedEventHandler(SelectedMicrometer_PropertyChanged);
            _micrometerDataList.Add(newMicrometer);
        }

        /// <summary>
        /// When the edited serial number collides with another entry, the two are merged. Example:
        /// the selected entry is renamed to "B" while "B" already exists, so "B" receives the
        /// scratch values, the selected entry is removed, and the list shrinks by one.
        /// </summary>
        private void UpdateExistingMicrometer()
        {
            // If the current selected serial number is the same as one of the existing one's serial number, then the existing one should be replaced with the selected one
            if (SelectedItemHasSameExistingSerialNumber)
            {
                GetExistingMicrometer().UpdateData(_selectedMicrometer);
                _micrometerDataList.Remove(GetSelectedMicrometer());
            }
            else
            {
                // With no entry selected nothing is updated.
                GetSelectedMicrometer()?.UpdateData(_selectedMicrometer);
            }
        }

        /// <summary>
        /// Uses the same filters as SelectedItemHasSameExistingSerialNumber and returns the first
        /// match. It returns null in other modes or when nothing matches.
        /// </summary>
        private MicrometerData GetExistingMicrometer()
        {
            if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
            {
                return List.FirstOrDefault(x => x.MicrometerMainData.SerialNumber == _selectedMicrometer.MicrometerMainData.SerialNumber);
            }
            else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
            {
                return List.FirstOrDefault(x => x.MicrometerMainData.SerialNumber == _selectedMicrometer.MicrometerMainData.SerialNumber && !x.IsSelected);
            }  

            return null;
        }

        public void DeleteSelectedMicrometerAndGenerateXml()
        {
            // With nothing selected, Remove receives null, finds nothing, and the list is
            // unchanged. The file is still rewritten.
            _micrometerDataList.Remove(GetSelectedMicrometer());
            //At the end always regenerate 
            this.GenerateXml();
        }

        /// <summary>
        /// Writes the full current list on every call rather than a difference. The target folder
        /// is created first so the save has somewhere to write.
        /// </summary>
        private void GenerateXml()
        {
            if (!Directory.Exists(this._path))
            {
                Directory.CreateDirectory(this._path);
            }
            CalibrationToolMicrometerInputRecord calibrationToolMicrometerInputRecord = new CalibrationToolMicrometerInputRecord();
            // Exactly one record goes into resources, which is the layout InitializeData expects
            // when it reads element [0].
            calibrationToolMicrometerInputRecord.MicrometerDataRecord = GetMicrometerDataRecords();
            var resources = new List<IGenericRecord>();
            resources.Add(calibrationToolMicrometerInputRecord);
            var newPdkDb = new PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.pdkdb();
            newPdkDb.resources = resources.ToArray<object>();
            PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.PdkDbUtility.SavePdkDb(newPdkDb, _fullPath);
        }

        /// <summary>
        /// Keeps list order, so the file order follows the order in which entries were loaded and
        /// added.
        /// </summary>
        private MicrometerDataRecord[] GetMicrometerDataRecords()
        {
            var result = new List<MicrometerDataRecord>();

            foreach (var item in _micrometerDataList)
            {
                result.Add(item.GetMicrometerDataRecord());
            }

            return result.ToArray();
        } 
        #endregion
    }
}
