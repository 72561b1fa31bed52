/*
 * Holds a separate data list for each calibration tool kind, tracks the selected tool type, and
 * raises property-change notifications. UpdateSelectedItem takes a management function and a tool
 * type together.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public interface ICalibrationToolsDataList : IServiceToolDataList, INotifyPropertyChanged, IUniqueExtension
    {
        BuretteDataList BuretteDataList { get; }

        MultiMeterDataList MultiMeterDataList { get; }

        MicrometerDataList MicrometerDataList { get; }

        MicrometerAdaptorDataList MicrometerAdaptorDataList { get; }

        ResistorBoxDataList ResistorBoxDataList { get; }

        bool SelectedItemHasSameExistingSerialNumber { get; }

        CalibrationToolType SelectedToolType { get; set; }

        /// <summary>
        /// The function argument picks one of None, CreateNew, Edit or Delete from
        /// CalibrationToolManagmentDataFunction.
        /// </summary>
        void UpdateSelectedItem(CalibrationToolManagmentDataFunction function, CalibrationToolType toolType);

        bool HasCalibrationToolType(CalibrationToolType toolType);
    }
}
