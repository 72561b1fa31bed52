/*
 * Makes an EditServiceProfileActivity usable by a view by passing each member through to it. The
 * view model keeps no values of its own: every offered list, every selection and the tab index are
 * read from, or written to, the activity given to the constructor, so the two always agree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditServiceProfile
{
    /// <summary>
    /// The view model of an EditServiceProfileActivity: the settings the balance offers and the
    /// technician's choice, which the view edits at SelectedTabIndex (see GetSingleValueConverter).
    /// </summary>
    public class EditServiceProfileActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Not checked for null here; every property below dereferences it.
        /// </summary>
        private readonly EditServiceProfileActivity _activity;

        public EditServiceProfileActivityViewModel(EditServiceProfileActivity activity) : base(activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// A new Instruction is built on every read of this property.
        /// </summary>
        public override Instruction Instruction => new Instruction(Text.EnterTheToleranceProfileData);

        public int SelectedTabIndex
        {
            get { return _activity.SelectedTabIndex; }
            set { _activity.SelectedTabIndex = value; }
        }

        public IList<WeighingMode> WModes => _activity.WModes;

        public IList<EnvironmentMode> EModes => _activity.EModes;

        public IList<ValueRelease> VReleases => _activity.VReleases;

        public IList<Readability> ReadabilitiesList => _activity.ReadabilitiesList;

        public ObservableCollection<WeighingMode> SelectedWModes => _activity.SelectedWModes;

        public ObservableCollection<EnvironmentMode> SelectedEModes => _activity.SelectedEModes;

        public ObservableCollection<ValueRelease> SelectedVReleases => _activity.SelectedVReleases;

        public ObservableCollection<Readability> SelectedReadabilities => _activity.SelectedReadabilities;

        /// <summary>
        /// Auto-zero has no matching list of offered values here; only the chosen entries are
        /// exposed.
        /// </summary>
        public ObservableCollection<AutoZero> SelectedAutoZeroOnOff => _activity.SelectedAutoZeroOnOff;
    }
}
