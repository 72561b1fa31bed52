/*
 * Keeps three lists of reference burette entries (10 mL, 5 mL and 2 mL) read from a PdkDb file
 * under the certificate export storage path, plus one working copy that the user edits before it
 * is committed. InitializeData must run first: it loads the file, or starts from empty arrays when
 * the file is absent, builds the lists and creates the working copy. UpdateSelectedBurette then
 * fixes the tool type and the function (CreateNew or Edit) and fills the working copy.
 * SaveSelectedBuretteAndGenerateXml or DeleteSelectedBuretteAndGenerateXml changes the list for
 * that type and rewrites the whole file from all three lists. A change on any burette subscribed
 * here is passed on as a single notification from this object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class BuretteDataList : ObservableObject
    {
        #region Private Fields
        /// <summary>
        /// The three lists start empty and are replaced by new List instances in InitializeData, so
        /// a list reference taken through List10ML, List5ML or List2ML before that call is no
        /// longer the one this class uses.
        /// </summary>
        private List<BuretteData> _burette10MLDataList = new List<BuretteData>();
        private List<BuretteData> _burette5MLDataList = new List<BuretteData>();
        private List<BuretteData> _burette2MLDataList = new List<BuretteData>();
        /// <summary>
        /// Working copy that the editor binds to; it stays null until InitializeData runs, and
        /// every serial-number comparison below dereferences it.
        /// </summary>
        private BuretteData _selectedBurette;
        /// <summary>
        /// Set only by UpdateSelectedBurette. It decides whether a save adds or updates an entry,
        /// and whether the entry marked IsSelected counts in the duplicate-serial checks.
        /// </summary>
        private CalibrationToolManagmentDataFunction _currentFunction;
        private CalibrationToolType _selectedToolType;
        #endregion

        #region Public Properties
        public BuretteData SelectedBurette => _selectedBurette;

        public List<BuretteData> List10ML => _burette10MLDataList;
        
        public List<BuretteData> List5ML => _burette5MLDataList;

        public List<BuretteData> List2ML => _burette2MLDataList;
        #endregion

        #region Private Properties

        private string _path => CommonBaseConstants.CertificateExportStoragePath;

        /// <summary>
        /// One fixed file that serves both as the input read at start and as the output rewritten
        /// on each save or delete.
        /// </summary>
        private string _fullPath => Path.Combine(_path, AquariusConstants.CalibrationToolBuretteInputFileName);
        #endregion

        #region Public Properties
        public CalibrationToolType SelectedToolType
        {
            get { return _selectedToolType; }
            set
            {
                if (_selectedToolType != value)
                {
                    _selectedToolType = value;
                    // The three Show flags are derived from SelectedToolType, so they are
                    // re-raised whenever it changes; the type's own notification comes last.
                    RaisePropertyChanged("ShowList10ML");
                    RaisePropertyChanged("ShowList5ML");
                    RaisePropertyChanged("ShowList2ML");
                    RaisePropertyChanged("SelectedToolType");
                }
            }
        }
            

        public bool ShowList10ML => SelectedToolType == CalibrationToolType.ReferenceBurette10ML;

        public bool ShowList5ML => SelectedToolType == CalibrationToolType.ReferenceBurette5ML;

        public bool ShowList2ML => SelectedToolType == CalibrationToolType.ReferenceBurette2ML;

        /// <summary>
        /// True when the working copy's serial number clashes with an entry in the list for the
        /// current type. Under CreateNew every entry counts; under Edit the marked entry being
        /// edited is skipped, so keeping its own serial is no clash. Example: the list holds A and
        /// B, and B is marked; editing B with serial B gives false, and changing it to A gives
        /// true. Any other function or type gives false.
        /// </summary>
        public bool SelectedItemHasSameExistingSerialNumber
        {
            get
            {
                switch (SelectedToolType)
                {
                    case CalibrationToolType.ReferenceBurette10ML:
                        if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                        {
                            return List10ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                        }
                        else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                        {
                            return List10ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                        }
                        break;
                    case CalibrationToolType.ReferenceBurette5ML:
                        if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                        {
                            return List5ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                        }
                        else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                        {
                            return List5ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                        }
                        break;
                    case CalibrationToolType.ReferenceBurette2ML:
                        if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                        {
                            return List2ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                        }
                        else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                        {
                            return List2ML.Any(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                        }
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// Reports whether at least one entry in the list for the given type is marked; an unknown
        /// type gives false.
        /// </summary>
        public bool IsBuretteSelected(CalibrationToolType toolType)
        {
            switch (toolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    return List10ML.Any(x => x.IsSelected);
                case CalibrationToolType.ReferenceBurette5ML:
                    return List5ML.Any(x => x.IsSelected);
                case CalibrationToolType.ReferenceBurette2ML:
                    return List2ML.Any(x => x.IsSelected);
            }

            return false;
        }
        #endregion

        #region Public Methods
        public void InitializeData()
        {
            // Empty arrays are the default, so a missing file leads to three empty lists and not a
            // null loop in GetInitializedData.
            var calibrationToolBuretteInputRecord = new CalibrationToolBuretteInputRecord()
            {
                Burette10MLDataRecord = new BuretteDataRecord[] { },
                Burette5MLDataRecord = new BuretteDataRecord[] { },
                Burette2MLDataRecord = new BuretteDataRecord[] { }
            };

            if (File.Exists(_fullPath))
            {
                // Only the first resource is read, and it is cast directly, so a file whose first
                // resource is not a CalibrationToolBuretteInputRecord ends in an
                // InvalidCastException.
                calibrationToolBuretteInputRecord = (CalibrationToolBuretteInputRecord)PdkDbUtility.LoadPdkDb(_fullPath).resources[0];
            }

            _burette10MLDataList = GetInitializedData(calibrationToolBuretteInputRecord.Burette10MLDataRecord);
            _burette5MLDataList = GetInitializedData(calibrationToolBuretteInputRecord.Burette5MLDataRecord);
            _burette2MLDataList = GetInitializedData(calibrationToolBuretteInputRecord.Burette2MLDataRecord);

            // A new working copy is made on every call; it is subscribed like the list entries, so
            // editing it also raises this object's notification.
            _selectedBurette = new BuretteData();
            _selectedBurette.InitializeData();

            _selectedBurette.PropertyChanged += SelectedBurette_PropertyChanged;
        }

        /// <summary>
        /// Wraps each stored record in a BuretteData in file order and subscribes it, so that a
        /// property change on any listed entry is reported through this object.
        /// </summary>
        private List<BuretteData> GetInitializedData(BuretteDataRecord[] buretteDataRecord)
        {
            var resultList = new List<BuretteData>();

            foreach (var record in buretteDataRecord)
            {
                var burette = new BuretteData();
                burette.InitializeData(record);
                burette.PropertyChanged += SelectedBurette_PropertyChanged;

                resultList.Add(burette);
            }

            return resultList;
        }

        /// <summary>
        /// Every forwarded change is raised under the single fixed name
        /// "SelectedBurette_PropertyChanged", whichever burette or property changed; listeners have
        /// to watch for that name.
        /// </summary>
        private void SelectedBurette_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("SelectedBurette_PropertyChanged");
        }

        /// <summary>
        /// SelectedToolType is set first so that the Show flags update. CreateNew resets the
        /// working copy for the type. Edit copies the first marked entry into it, or leaves it as
        /// it was when no entry is marked. Any other function still becomes the current one, but
        /// the working copy is left alone.
        /// </summary>
        public void UpdateSelectedBurette(CalibrationToolManagmentDataFunction function, CalibrationToolType toolType)
        {
            SelectedToolType = toolType;
            _currentFunction = function;

            switch (function)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    _selectedBurette.UpdateData(toolType);
                    break;
                case CalibrationToolManagmentDataFunction.Edit:
                    var existingBurette = GetSelectedBurette(toolType);
                    if (existingBurette != null)
                    {
                        _selectedBurette.UpdateData(existingBurette);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first marked entry in the list for the type. It returns null when no entry
        /// is marked or the type is not a burette type; if several are marked, the earliest one
        /// wins.
        /// </summary>
        public BuretteData GetSelectedBurette(CalibrationToolType tooType)
        {
            BuretteData selectedBurette = null;
            switch (tooType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    selectedBurette = List10ML.FirstOrDefault(x => x.IsSelected);
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    selectedBurette = List5ML.FirstOrDefault(x => x.IsSelected);
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    selectedBurette = List2ML.FirstOrDefault(x => x.IsSelected);
                    break;
            }

            return selectedBurette;
        }

        /// <summary>
        /// The file is rewritten after the dispatch in every case, even when the current function
        /// is neither CreateNew nor Edit and no list changed.
        /// </summary>
        public void SaveSelectedBuretteAndGenerateXml()
        {
            switch (_currentFunction)
            {
                case CalibrationToolManagmentDataFunction.CreateNew:
                    AddNewBurette();
                    break;
                case CalibrationToolManagmentDataFunction.Edit:
                    UpdateExistingBurette();
                    break;
            }

            GenerateXml();
        }

        /// <summary>
        /// When the working copy's serial already exists, the first matching entry is overwritten
        /// from it and no entry is added, so a serial appears at most once per list through this
        /// path.
        /// </summary>
        private void AddNewBurette()
        {
            if (SelectedItemHasSameExistingSerialNumber)
            {
                var existingBurette = GetExistingBurette();
                if (existingBurette != null)
                {
                    existingBurette.UpdateData(_selectedBurette);
                    return;
                }
            }

            // A separate BuretteData, not the working copy itself, is filled from the working
            // copy, subscribed and stored, so the working copy can be reused for the next edit.
            var burette = new BuretteData();
            burette.InitializeData();

            burette.UpdateData(_selectedBurette);
            burette.PropertyChanged += SelectedBurette_PropertyChanged;

            // With a tool type other than the three burette types, the new entry is built but
            // added to no list.
            switch (SelectedToolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    _burette10MLDataList.Add(burette);
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    _burette5MLDataList.Add(burette);
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    _burette2MLDataList.Add(burette);
                    break;
            }
        }

        /// <summary>
        /// If the edited serial matches another entry, that entry takes the edited data and the
        /// marked entry being edited is removed, which merges the two. Example: the list holds A
        /// and B, B is marked and its serial is changed to A; entry A is updated and B is removed.
        /// </summary>
        private void UpdateExistingBurette()
        {
            if (SelectedItemHasSameExistingSerialNumber)
            {
                GetExistingBurette().UpdateData(_selectedBurette);

                // The list starts as a spare empty list, so an unknown tool type leaves Remove
                // acting on nothing.
                var list = new List<BuretteData>();
                switch (SelectedToolType)
                {
                    case CalibrationToolType.ReferenceBurette10ML:
                        list = _burette10MLDataList;
                        break;
                    case CalibrationToolType.ReferenceBurette5ML:
                        list = _burette5MLDataList;
                        break;
                    case CalibrationToolType.ReferenceBurette2ML:
                        list = _burette2MLDataList;
                        break;
                }

                list.Remove(GetSelectedBurette(SelectedToolType));

                return;
            }

            // With no entry marked nothing is updated.
            GetSelectedBurette(SelectedToolType)?.UpdateData(_selectedBurette);
        }

        /// <summary>
        /// Uses the same predicate as SelectedItemHasSameExistingSerialNumber but returns the first
        /// matching entry. Under Edit the marked entry is skipped; the result is null when nothing
        /// matches or the function or type is unknown.
        /// </summary>
        private BuretteData GetExistingBurette()
        {
            switch (SelectedToolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                    {
                        return List10ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                    }
                    else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                    {
                        return List10ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                    }
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                    {
                        return List5ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                    }
                    else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                    {
                        return List5ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                    }
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    if (_currentFunction == CalibrationToolManagmentDataFunction.CreateNew)
                    {
                        return List2ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber);
                    }
                    else if (_currentFunction == CalibrationToolManagmentDataFunction.Edit)
                    {
                        return List2ML.FirstOrDefault(x => x.ReferenceBuretteData.SerialNumber == _selectedBurette.ReferenceBuretteData.SerialNumber && !x.IsSelected);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Removes the first marked entry from the list for the current type. When nothing is
        /// marked, Remove receives null and removes nothing, but the file is still rewritten.
        /// </summary>
        public void DeleteSelectedBuretteAndGenerateXml()
        {
            var list = new List<BuretteData>();
            switch (SelectedToolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    list = _burette10MLDataList;
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    list = _burette5MLDataList;
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    list = _burette2MLDataList;
                    break;
            }

            list.Remove(GetSelectedBurette(SelectedToolType));

            GenerateXml();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The folder is created if it is missing, and the whole file is then replaced with one
        /// record holding all three lists. That record is the first resource, which matches the
        /// single resource InitializeData reads back.
        /// </summary>
        private void GenerateXml()
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            var calibrationToolBuretteInputRecord = new CalibrationToolBuretteInputRecord();

            var burettesRecord = GetBurettesRecords();

            calibrationToolBuretteInputRecord.Burette10MLDataRecord = burettesRecord.Burette10MLDataRecord;
            calibrationToolBuretteInputRecord.Burette5MLDataRecord = burettesRecord.Burette5MLDataRecord;
            calibrationToolBuretteInputRecord.Burette2MLDataRecord = burettesRecord.Burette2MLDataRecord;

            var pdkGenericRecords = new List<IGenericRecord>();
            pdkGenericRecords.Add(calibrationToolBuretteInputRecord);

            var pdkdb = new pdkdb() { resources = pdkGenericRecords.ToArray<object>() };

            PdkDbUtility.SavePdkDb(pdkdb, _fullPath);
        }

        private BurettesRecord GetBurettesRecords()
        {
            return new BurettesRecord
            {
                Burette10MLDataRecord = GetBuretteDataRecords(List10ML),
                Burette5MLDataRecord = GetBuretteDataRecords(List5ML),
                Burette2MLDataRecord = GetBuretteDataRecords(List2ML)
            };
        }

        /// <summary>
        /// Converts each entry to its record in list order, so the file keeps the order in which
        /// entries were loaded or added.
        /// </summary>
        private BuretteDataRecord[] GetBuretteDataRecords(List<BuretteData> buretteList)
        {
            var list = new List<BuretteDataRecord>();
            foreach (var burette in buretteList)
            {
                list.Add(burette.GetBuretteDataRecord());
            }

            return list.ToArray();
        }
        #endregion
    }
}
