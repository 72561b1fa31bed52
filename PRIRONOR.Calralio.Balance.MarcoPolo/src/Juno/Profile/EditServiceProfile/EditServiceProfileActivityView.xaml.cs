/*
 * Hosts the service-profile editing view and a multi-value converter that lets one control show
 * and edit one entry of a Selected collection. The entry it uses is the one at the view model's
 * SelectedTabIndex. Convert takes the view model as values[0] and the collection as values[1],
 * tries each element type in turn, and remembers the view model. ConvertBack writes the edited
 * value straight into that remembered model's collection and leaves the binding sources untouched.
 */
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile;
using PRIRONOR.Calralio.Style.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditServiceProfile
{
    public partial class EditServiceProfileActivityView : ActivityView
    {
        public EditServiceProfileActivityView()
        {
            InitializeComponent();
            // With the view as its own DataContext, bindings that name no other source resolve
            // against the view's properties.
            DataContext = this;
        }
    }

    public class GetSingleValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Set on each Convert call and used by ConvertBack, so ConvertBack writes to the model
        /// from the latest Convert. Before any Convert it is null, and the resulting
        /// NullReferenceException in ConvertBack is ignored by each catch.
        /// </summary>
        private EditServiceProfileActivityViewModel model;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                // values[0] is read outside every try, so an empty values array throws here. A
                // values[0] of any other type leaves model null, and the method then returns null.
                model = values[0] as EditServiceProfileActivityViewModel;

                // Each block tries one element type, and the as cast gives null for any other
                // type, so at most one block can return. An index past the end makes ElementAt
                // throw; the catch ignores it, the later casts fail, and the result is null.
                try
                {
                    var selectedValues = values[1] as ObservableCollection<Weighing.WeighingMode>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    var selectedValues = values[1] as ObservableCollection<Weighing.EnvironmentMode>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    var selectedValues = values[1] as ObservableCollection<Weighing.ValueRelease>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    var selectedValues = values[1] as ObservableCollection<Weighing.Readability>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    var selectedValues = values[1] as ObservableCollection<Weighing.AutoZero>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    // WeighingProfileIsEnabled values can be shown, but ConvertBack has no case
                    // for them, so edits to them are dropped.
                    var selectedValues = values[1] as ObservableCollection<WeighingProfileIsEnabled>;
                    if (selectedValues != null && model != null)
                    {
                        return selectedValues.ElementAt(model.SelectedTabIndex);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                return null;
            }
            return null;
        }

        /// <summary>
        /// Only one cast can match, since a boxed enum unboxes only to its own type. With one entry
        /// per collection, only SelectedTabIndex 0 stores a value; any other index throws, and the
        /// catch ignores it.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType
            , object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var val = value as Weighing.WeighingMode?;
                // Assigning through the ObservableCollection indexer replaces the entry and raises
                // a Replace change. Finish later reads this entry at index 0.
                if (val != null) model.SelectedWModes[model.SelectedTabIndex] = val.Value;
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                var val = value as Weighing.EnvironmentMode?;
                if (val != null) model.SelectedEModes[model.SelectedTabIndex] = val.Value;
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                var val = value as Weighing.ValueRelease?;
                if (val != null) model.SelectedVReleases[model.SelectedTabIndex] = val.Value;
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                var val = value as Weighing.Readability?;
                if (val != null) model.SelectedReadabilities[model.SelectedTabIndex] = val.Value;
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {

                var val = value as Weighing.AutoZero?;
                if (val != null) model.SelectedAutoZeroOnOff[model.SelectedTabIndex] = val.Value;
            }
            catch (Exception)
            {
                // ignored
            }
            
            // Binding.DoNothing keeps the binding from writing to any source, so the direct writes
            // above are the only effect of ConvertBack.
            return new object[] { Binding.DoNothing };
        }
    }
}
