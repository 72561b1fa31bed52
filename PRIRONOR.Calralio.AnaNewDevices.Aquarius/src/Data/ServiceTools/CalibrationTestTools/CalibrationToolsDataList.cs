/*
 * Holds the edit lists for every calibration tool type and routes create, edit, save and delete
 * requests to the list matching the selected tool type. The three reference burette sizes share
 * one BuretteDataList, while multimeter, micrometer, micrometer adaptor and resistor box each have
 * their own list. Change events from all five lists are re-raised under one fixed name, so a
 * listener on this object hears about a change in any of them. UpdateSelectedItem or the
 * SelectedToolType setter has to set the tool type first, because Save, Delete and the
 * serial-number check all dispatch on it.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class CalibrationToolsDataList : ObservableObject, ICalibrationToolsDataList
    {
        /// <summary>
        /// The five lists are created with the object, and the constructor subscribes to each one's
        /// change event.
        /// </summary>
        private BuretteDataList _buretteDataList = new BuretteDataList();
        private MultiMeterDataList _multiMeterDataList = new MultiMeterDataList();
        private MicrometerDataList _micrometerDataList = new MicrometerDataList();
        private MicrometerAdaptorDataList _micrometerAdaptorDataList = new MicrometerAdaptorDataList();
        private ResistorBoxDataList _resistorBoxDataList = new ResistorBoxDataList();
        /// <summary>
        /// Tool type that Save, Delete and SelectedItemHasSameExistingSerialNumber dispatch on.
        /// </summary>
        private CalibrationToolType _selectedToolType;

        /// <summary>
        /// Fixed false here; virtual so a derived class can report real state, as with
        /// HasUnsavedData below.
        /// </summary>
        public virtual bool HasErrors
        {
            get { return false; }
        }

        public virtual bool HasUnsavedData
        {
            get { return false; }
        }

        public BuretteDataList BuretteDataList
        {
            get { return _buretteDataList; }
        }

        public MultiMeterDataList MultiMeterDataList
        {
            get { return _multiMeterDataList; }
        }

        public MicrometerDataList MicrometerDataList
        {
            get { return _micrometerDataList; }
        }

        public MicrometerAdaptorDataList MicrometerAdaptorDataList
        {
            get { return _micrometerAdaptorDataList; }
        }

        public ResistorBoxDataList ResistorBoxDataList
        {
            get { return _resistorBoxDataList; }
        }

        /// <summary>
        /// Only the burette list is told the new type, since it is the only list covering several
        /// types through List10ML, List5ML and List2ML. Setting the same value again raises no
        /// event.
        /// </summary>
        public CalibrationToolType SelectedToolType
        {
            get
            {
                return _selectedToolType;
            }

            set
            {
                if (_selectedToolType != value)
                {
                    _selectedToolType = value;
                    BuretteDataList.SelectedToolType = value;
                    RaisePropertyChanged("SelectedToolType");
                }
            }
        }

        public CalibrationToolsDataList()
        {
            _buretteDataList.PropertyChanged += DataList_PropertyChanged;
            _multiMeterDataList.PropertyChanged += DataList_PropertyChanged;
            _micrometerDataList.PropertyChanged += DataList_PropertyChanged;
            _micrometerAdaptorDataList.PropertyChanged += DataList_PropertyChanged;
            _resistorBoxDataList.PropertyChanged += DataList_PropertyChanged;
        }

        /// <summary>
        /// Collapses every list change into one notification named "DataList_PropertyChanged"; the
        /// sender and original property name are dropped.
        /// </summary>
        private void DataList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("DataList_PropertyChanged");
        }

        public void InitializeData()
        {
            BuretteDataList.InitializeData();
            MultiMeterDataList.InitializeData();
            MicrometerDataList.InitializeData();
            MicrometerAdaptorDataList.InitializeData();
            ResistorBoxDataList.InitializeData();
        }

        /// <summary>
        /// Acts only for CreateNew and Edit; any other function value leaves the selection
        /// unchanged. The field is set directly, so unlike the setter no change event is raised and
        /// BuretteDataList.SelectedToolType is not assigned. The burette list receives the type as
        /// an argument instead. A tool type outside the switch still sets the field but calls no
        /// list.
        /// </summary>
        public void UpdateSelectedItem(CalibrationToolManagmentDataFunction function, CalibrationToolType toolType)
        {
            if (function == CalibrationToolManagmentDataFunction.CreateNew || function == CalibrationToolManagmentDataFunction.Edit)
            {
                _selectedToolType = toolType;

                switch (_selectedToolType)
                {
                    case CalibrationToolType.ReferenceBurette10ML:
                    case CalibrationToolType.ReferenceBurette5ML:
                    case CalibrationToolType.ReferenceBurette2ML:
                        BuretteDataList.UpdateSelectedBurette(function, toolType);
                        break;
                    case CalibrationToolType.MultiMeter:
                        MultiMeterDataList.UpdateSelectedMultiMeter(function);
                        break;
                    case CalibrationToolType.Micrometer:
                        MicrometerDataList.UpdateSelectedMicrometer(function);
                        break;
                    case CalibrationToolType.MicrometerAdaptor:
                        MicrometerAdaptorDataList.UpdateSelectedMicrometerAdaptor(function);
                        break;
                    case CalibrationToolType.ResistorBox:
                        ResistorBoxDataList.UpdateSelectedResistorBox(function);
                        break;
                }
            }
        }

        /// <summary>
        /// Saves through the list for the selected type; when the type matches none of the cases,
        /// nothing happens.
        /// </summary>
        public void Save()
        {
            switch (_selectedToolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                case CalibrationToolType.ReferenceBurette5ML:
                case CalibrationToolType.ReferenceBurette2ML:
                    BuretteDataList.SaveSelectedBuretteAndGenerateXml();
                    break;
                case CalibrationToolType.MultiMeter:
                    MultiMeterDataList.SaveSelectedMultiMeterAndGenerateXml();
                    break;
                case CalibrationToolType.Micrometer:
                    MicrometerDataList.SaveSelectedMicrometerAndGenerateXml();
                    break;
                case CalibrationToolType.MicrometerAdaptor:
                    MicrometerAdaptorDataList.SaveSelectedMicrometerAdaptorAndGenerateXml();
                    break;
                case CalibrationToolType.ResistorBox:
                    ResistorBoxDataList.SaveSelectedResistorBoxAndGenerateXml();
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as Save, deleting the selected item instead.
        /// </summary>
        public void Delete()
        {
            switch (_selectedToolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                case CalibrationToolType.ReferenceBurette5ML:
                case CalibrationToolType.ReferenceBurette2ML:
                    BuretteDataList.DeleteSelectedBuretteAndGenerateXml();
                    break;
                case CalibrationToolType.MultiMeter:
                    MultiMeterDataList.DeleteSelectedMultiMeterAndGenerateXml();
                    break;
                case CalibrationToolType.Micrometer:
                    MicrometerDataList.DeleteSelectedMicrometerAndGenerateXml();
                    break;
                case CalibrationToolType.MicrometerAdaptor:
                    MicrometerAdaptorDataList.DeleteSelectedMicrometerAdaptorAndGenerateXml();
                    break;
                case CalibrationToolType.ResistorBox:
                    ResistorBoxDataList.DeleteSelectedResistorBoxAndGenerateXml();
                    break;
            }
        }

        /// <summary>
        /// Checks whether at least one tool of the given type exists. Burettes are checked per
        /// size, so ReferenceBurette5ML looks only at List5ML, and any unlisted type returns false.
        /// </summary>
        public bool HasCalibrationToolType(CalibrationToolType toolType)
        {
            switch (toolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    return BuretteDataList.List10ML.Count > 0;
                case CalibrationToolType.ReferenceBurette5ML:
                    return BuretteDataList.List5ML.Count > 0;
                case CalibrationToolType.ReferenceBurette2ML:
                    return BuretteDataList.List2ML.Count > 0;
                case CalibrationToolType.MultiMeter:
                    return MultiMeterDataList.List.Count > 0;
                case CalibrationToolType.Micrometer:
                    return MicrometerDataList.List.Count > 0;
                case CalibrationToolType.MicrometerAdaptor:
                    return MicrometerAdaptorDataList.List.Count > 0;
                case CalibrationToolType.ResistorBox:
                    return ResistorBoxDataList.List.Count > 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Passes the duplicate serial-number check to the list for the selected type; returns
        /// false when the type matches none of them.
        /// </summary>
        public bool SelectedItemHasSameExistingSerialNumber
        {
            get
            {
                switch (_selectedToolType)
                {
                    case CalibrationToolType.ReferenceBurette10ML:
                    case CalibrationToolType.ReferenceBurette5ML:
                    case CalibrationToolType.ReferenceBurette2ML:
                        return BuretteDataList.SelectedItemHasSameExistingSerialNumber;
                    case CalibrationToolType.MultiMeter:
                        return MultiMeterDataList.SelectedItemHasSameExistingSerialNumber;
                    case CalibrationToolType.Micrometer:
                        return MicrometerDataList.SelectedItemHasSameExistingSerialNumber;
                    case CalibrationToolType.MicrometerAdaptor:
                        return MicrometerAdaptorDataList.SelectedItemHasSameExistingSerialNumber;
                    case CalibrationToolType.ResistorBox:
                        return ResistorBoxDataList.SelectedItemHasSameExistingSerialNumber;
                    default:
                        return false;
                }
            }
        }
    }
}
