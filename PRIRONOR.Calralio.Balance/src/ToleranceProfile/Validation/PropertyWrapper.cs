/*
 * Supplies the objects that carry view data into the validation rules of this namespace.
 * BindingProxy holds one bindable Data value. ToleranceProfilePropertyWrapper is a
 * DependencyObject whose properties can be binding targets. The rules keep a reference to it in
 * their PropertyWrapper property and read its current values each time Validate runs. The lists of
 * existing profiles and certificates feed the duplicate checks, ActivityStateValue decides whether
 * those checks run, and MinValue and MaxValue bound the minimum-weight rule.
 */
using System.Collections.ObjectModel;
using System.Windows;

using PRIRONOR.Calralio.Balance.MinWeigh;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    /// <summary>
    /// Freezable is the base because a Freezable placed in a resource dictionary can receive an
    /// inheritance context. That lets a binding on Data resolve against the surrounding
    /// DataContext.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override for creating copies, and returning a new BindingProxy
        /// keeps copies of the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Untyped holder with a default of null, so it can carry any bound object.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object),
            typeof(BindingProxy), new PropertyMetadata(null));
    }

    public class ToleranceProfilePropertyWrapper : DependencyObject
    {
        /// <summary>
        /// Registered under the name ToleranceProfilesValue so it matches the CLR property used in
        /// binding paths. No metadata is given, so the default is null, which is why
        /// ToleranceProfilesAndStringRule checks for null before looping.
        /// </summary>
        public static readonly DependencyProperty ToleranceProfilesProperty =
            DependencyProperty.Register(
            "ToleranceProfilesValue",
            typeof(ReadOnlyObservableCollection<IToleranceProfileExtended>),
            typeof(ToleranceProfilePropertyWrapper));

        public ReadOnlyObservableCollection<IToleranceProfileExtended> ToleranceProfilesValue
        {
            get { return (ReadOnlyObservableCollection<IToleranceProfileExtended>)GetValue(ToleranceProfilesProperty); }
            set { SetValue(ToleranceProfilesProperty, value); }
        }

        /// <summary>
        /// Like the profiles list it defaults to null, so CertivicatesAndStringRule only loops over
        /// it after a null check.
        /// </summary>
        public static readonly DependencyProperty CertivicatesProperty =
            DependencyProperty.Register(
            "CertivicatesValue",
            typeof(ReadOnlyObservableCollection<IMinWeighSettings>),
            typeof(ToleranceProfilePropertyWrapper));

        public ReadOnlyObservableCollection<IMinWeighSettings> CertivicatesValue
        {
            get { return (ReadOnlyObservableCollection<IMinWeighSettings>)GetValue(CertivicatesProperty); }
            set { SetValue(CertivicatesProperty, value); }
        }

        /// <summary>
        /// The string rules compare this value by exact string equality against activity names. The
        /// empty default matches none of them, so the duplicate checks stay off until it is set.
        /// </summary>
        public static readonly DependencyProperty ActivityStateValueProperty =
            DependencyProperty.Register(
            "ActivityStateValue",
            typeof(string),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(""));

        public string ActivityStateValue
        {
            get { return (string)GetValue(ActivityStateValueProperty); }
            set { SetValue(ActivityStateValueProperty, value); }
        }

        /// <summary>
        /// MwMaxValue1 to MwMaxValue3 each default to 0.0.
        /// </summary>
        public static readonly DependencyProperty MwMaxValue1Property =
            DependencyProperty.Register(
            "MwMaxValue1",
            typeof(double),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(0.0));

        public double MwMaxValue1
        {
            get { return (double)GetValue(MwMaxValue1Property); }
            set { SetValue(MwMaxValue1Property, value); }
        }

        public static readonly DependencyProperty MwMaxValue2Property =
            DependencyProperty.Register(
            "MwMaxValue2",
            typeof(double),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(0.0));

        public double MwMaxValue2
        {
            get { return (double)GetValue(MwMaxValue2Property); }
            set { SetValue(MwMaxValue2Property, value); }
        }
      
        public static readonly DependencyProperty MwMaxValue3Property =
            DependencyProperty.Register(
            "MwMaxValue3",
            typeof(double),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(0.0));

        public double MwMaxValue3
        {
            get { return (double)GetValue(MwMaxValue3Property); }
            set { SetValue(MwMaxValue3Property, value); }
        }
      
        /// <summary>
        /// MinValue and MaxValue are the inclusive bounds for MinweighValidatorRule. Both default
        /// to 0.0, so until they are set only 0 passes: for example, 0.5 is above MaxValue and
        /// fails with "smaller or equal 0".
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
           DependencyProperty.Register(
           "MinValue",
           typeof(double),
           typeof(ToleranceProfilePropertyWrapper),
           new FrameworkPropertyMetadata(0.0));

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(
            "MaxValue",
            typeof(double),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(0.0));

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        
        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public static readonly DependencyProperty MinweighSettingsCountProperty =
            DependencyProperty.Register(
            "MinweighSettingsCount",
            typeof(int),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(0));

        public int MinweighSettingsCount
        {
            get { return (int)GetValue(MinweighSettingsCountProperty); }
            set { SetValue(MinweighSettingsCountProperty, value); }
        }

        /// <summary>
        /// Defaults to double.MaxValue rather than 0, so an unset value compares as larger than any
        /// finite weight.
        /// </summary>
        public static readonly DependencyProperty MinWeighValueProperty =
            DependencyProperty.Register(
            "MinWeighValue",
            typeof(double),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(double.MaxValue));

        public double MinWeighValue
        {
            get { return (double)GetValue(MinWeighValueProperty); }
            set { SetValue(MinWeighValueProperty, value); }
        }

        /// <summary>
        /// Registered under the name ErrorCountValue, and defaults to int.MaxValue rather than 0.
        /// </summary>
        public static readonly DependencyProperty ErrorCountProperty =
            DependencyProperty.Register(
            "ErrorCountValue",
            typeof(int),
            typeof(ToleranceProfilePropertyWrapper),
            new FrameworkPropertyMetadata(int.MaxValue));

        public int ErrorCountValue
        {
            get { return (int)GetValue(ErrorCountProperty); }
            set { SetValue(ErrorCountProperty, value); }
        }
  
    }
}
