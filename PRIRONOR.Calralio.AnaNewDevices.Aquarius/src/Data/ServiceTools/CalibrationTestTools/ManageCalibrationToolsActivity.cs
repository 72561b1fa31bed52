/*
 * Runs calibration-tool management as a small state machine over an injected data list.
 * Initialization loads the list, enters SelectingFunction and passes each list change on as a
 * CalibrationToolsDataList property change. The view sets ActivityFunction and
 * CalibrationToolType, then each Proceed call moves State on. Create and edit load the selected
 * item and enter Editing, and a second Proceed saves and completes. Delete removes at once and
 * enters Finished, where one more Proceed completes. Setting the tool type also writes it into the
 * list's SelectedToolType.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class ManageCalibrationToolsActivity : BaseActivity
    {
        #region Members

        /// <summary>
        /// Required by the constructor; it is the one store used for selecting, loading, saving and
        /// deleting.
        /// </summary>
        private readonly ICalibrationToolsDataList _calibrationToolsDataList;
        private CalibrationToolManagmentDataFunction _activityFunction;
        private ManageCalibrationToolsActivityState _state;
        private CalibrationToolType _calibrationToolType;

        #endregion

        #region Properties

        public override string Name { get { return AquariusText.CalibrationToolsTitle; } }

        public ICalibrationToolsDataList CalibrationToolsDataList
        {
            get { return _calibrationToolsDataList; }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Reports unsaved data as soon as any function other than None is chosen, even
                // before anything is edited.
                return ActivityFunction != CalibrationToolManagmentDataFunction.None;
            }
        }

        public bool IsEditing { get; protected set; }

        public CalibrationToolType CalibrationToolType
        {
            get { return _calibrationToolType; }
            set {
                // The change check keeps repeated assignments from raising notifications again;
                // the list's SelectedToolType is set before listeners are notified.
                if(value != _calibrationToolType)
                {
                    _calibrationToolType = value;
                    _calibrationToolsDataList.SelectedToolType = value;
                    RaisePropertyChanged("CalibrationToolType");

                }
            }
        }

        public CalibrationToolManagmentDataFunction ActivityFunction
        {
            get { return _activityFunction; }
            set
            {
                if (value != _activityFunction)
                {
                    _activityFunction = value;
                    RaisePropertyChanged("ActivityFunction");
                }
            }
        }


        public ManageCalibrationToolsActivityState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        } 

        #endregion

        #region Constructor

        public ManageCalibrationToolsActivity(ICalibrationToolsDataList calibrationToolsDataList)
        {
            if (calibrationToolsDataList == null)
            {
                throw new ArgumentNullException("calibrationToolsDataList");
            }
            _calibrationToolsDataList = calibrationToolsDataList;
        }

        #endregion

        #region Methods

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The list is initialized before the state change is raised, so State observers see
            // SelectingFunction only after InitializeData has returned.
            _calibrationToolsDataList.InitializeData();
            State = ManageCalibrationToolsActivityState.SelectingFunction;
            //listen to changes of CalibrationToolsDataList to commit the change to the view
            _calibrationToolsDataList.PropertyChanged += CalibrationToolsDataList_PropertyChanged;
            return base.OnInitializeAsync(cancellationToken);
        }


        private void CalibrationToolsDataList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the list is reported as a change of the whole
            // CalibrationToolsDataList property; the original property name is not passed on.
            RaisePropertyChanged("CalibrationToolsDataList");
        }

        public void Proceed()
        {
            // In any state not handled below, such as LoadingSelectedItem, Proceed does nothing.
            switch (State)
            {
                default:
                    return;
                
                case ManageCalibrationToolsActivityState.SelectingFunction:
                    // With ActivityFunction at None or any unhandled value, nothing changes and
                    // the activity stays in SelectingFunction.
                    switch (ActivityFunction)
                    {
                        default:
                            return;
                        case CalibrationToolManagmentDataFunction.CreateNew:
                            // LoadingSelectedItem is raised only while UpdateSelectedItem runs,
                            // then replaced by Editing within the same call.
                            State = ManageCalibrationToolsActivityState.LoadingSelectedItem;
                            IsEditing = true;
                            UpdateSelectedItem();
                            State = ManageCalibrationToolsActivityState.Editing;
                            break;
                        case CalibrationToolManagmentDataFunction.Edit:
                            State = ManageCalibrationToolsActivityState.LoadingSelectedItem;
                            IsEditing = true;
                            UpdateSelectedItem();
                            State = ManageCalibrationToolsActivityState.Editing;
                            IsEditing = true;
                            break;
                        case CalibrationToolManagmentDataFunction.Delete:
                            // Delete passes through LoadingSelectedItem but loads nothing; it
                            // deletes at once and then waits in Finished for one more Proceed.
                            State = ManageCalibrationToolsActivityState.LoadingSelectedItem;
                            IsEditing = false;
                            CalibrationToolsDataList.Delete();
                            State = ManageCalibrationToolsActivityState.Finished;
                            break;
                    }
                    break;

                case ManageCalibrationToolsActivityState.Editing:
                    // Saves and raises completion; State stays at Editing, so calling Proceed
                    // again would save again.
                    IsEditing = false;
                    CalibrationToolsDataList.Save();
                    RaiseCompleted();
                    break;

                case ManageCalibrationToolsActivityState.Finished:
                    Finish();
                    break;
            }
        }

        public void UpdateSelectedItem()
        {

            // Only Edit and CreateNew reach the list, together with the current tool type; Delete
            // and None leave it untouched.
            switch (ActivityFunction)
            {
                case CalibrationToolManagmentDataFunction.Edit:
                case CalibrationToolManagmentDataFunction.CreateNew:
                    CalibrationToolsDataList.UpdateSelectedItem(ActivityFunction, CalibrationToolType);
                    break;
            }
        }

        public void Finish()
        {
            // Raises completion directly and can be called from any state, so no save runs on this
            // path.
            RaiseCompleted();
        }

        #endregion
    }
}
