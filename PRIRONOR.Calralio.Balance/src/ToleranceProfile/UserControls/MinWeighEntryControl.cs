/*
 * A WPF user control that exposes the values of one minimum-weight entry as dependency properties
 * for its markup to bind to: the unit, lower and upper limits, a range label, the smallest net
 * weight, the editable minimum weight, per-field error flags and a numeric min/max pair. It also
 * implements IDataErrorInfo. Every column query is answered from the WPF Validation.HasError state
 * of the control itself, so any failed validation on a binding targeting this control shows up as
 * an error for all columns.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.UserControls
{

    public partial class MinWeighEntryControl : UserControl, IDataErrorInfo
    {
        #region Dependency properties

        /// <summary>
        /// Unit text shown next to the entry. Like the other string properties it defaults to an
        /// empty string and binds one-way unless a binding asks otherwise.
        /// </summary>
        public static readonly DependencyProperty UnitStringProperty =
            DependencyProperty.Register("UnitString",
               typeof(string),
               typeof(MinWeighEntryControl),
               new FrameworkPropertyMetadata(""));

        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        /// <summary>
        /// The limits are plain strings, not numbers, so whoever sets them decides their
        /// formatting.
        /// </summary>
        public static readonly DependencyProperty LowerLimitProperty =
           DependencyProperty.Register("LowerLimit",
              typeof(string),
              typeof(MinWeighEntryControl),
              new FrameworkPropertyMetadata(""));

        public string LowerLimit
        {
            get { return (string)GetValue(LowerLimitProperty); }
            set { SetValue(LowerLimitProperty, value); }
        }

        public static readonly DependencyProperty UpperLimitProperty =
           DependencyProperty.Register("UpperLimit",
              typeof(string),
              typeof(MinWeighEntryControl),
              new FrameworkPropertyMetadata(""));

        public string UpperLimit
        {
            get { return (string)GetValue(UpperLimitProperty); }
            set { SetValue(UpperLimitProperty, value); }
        }

        /// <summary>
        /// Label text for the weighing range; the control never parses it.
        /// </summary>
        public static readonly DependencyProperty RangeNumberTextProperty =
           DependencyProperty.Register("RangeNumberText",
              typeof(string),
              typeof(MinWeighEntryControl),
              new FrameworkPropertyMetadata(""));

        public string RangeNumberText
        {
            get { return (string)GetValue(RangeNumberTextProperty); }
            set { SetValue(RangeNumberTextProperty, value); }
        }

        /// <summary>
        /// Also a string, so no numeric check happens when it is set.
        /// </summary>
        public static readonly DependencyProperty SmallestNetWeightProperty =
           DependencyProperty.Register("SmallestNetWeight",
              typeof(string),
              typeof(MinWeighEntryControl),
              new FrameworkPropertyMetadata(""));

        public string SmallestNetWeight
        {
            get { return (string)GetValue(SmallestNetWeightProperty); }
            set { SetValue(SmallestNetWeightProperty, value); }
        }

        /// <summary>
        /// This is the only property registered with BindsTwoWayByDefault, so a binding on it
        /// writes user edits back to its source without Mode=TwoWay being stated.
        /// </summary>
        public static readonly DependencyProperty MinimumWeightProperty =
           DependencyProperty.Register("MinimumWeight",
              typeof(string),
              typeof(MinWeighEntryControl),
           new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string MinimumWeight
        {
            get { return (string)GetValue(MinimumWeightProperty); }
            set { SetValue(MinimumWeightProperty, value); }
        }

        /// <summary>
        /// The three error flags default to false and nothing in this class sets them, so their
        /// values come only from whoever binds or sets them.
        /// </summary>
        public static readonly DependencyProperty HasMinweighErrorProperty =
           DependencyProperty.Register("HasMinweighError",
              typeof(bool),
              typeof(MinWeighEntryControl),
                      new FrameworkPropertyMetadata(false));

        public bool HasMinweighError
        {
            get { return (bool)GetValue(HasMinweighErrorProperty); }
            set { SetValue(HasMinweighErrorProperty, value); }
        }

        public static readonly DependencyProperty HasSmallestNetweightErrorProperty =
          DependencyProperty.Register("HasSmallestNetweightError",
             typeof(bool),
             typeof(MinWeighEntryControl),
             new FrameworkPropertyMetadata(false));

        public bool HasSmallestNetweightError
        {
            get { return (bool)GetValue(HasSmallestNetweightErrorProperty); }
            set { SetValue(HasSmallestNetweightErrorProperty, value); }
        }

        public static readonly DependencyProperty HasUpperLimitErrorProperty =
          DependencyProperty.Register("HasUpperLimitError",
             typeof(bool),
             typeof(MinWeighEntryControl),
             new FrameworkPropertyMetadata(false));

        public bool HasUpperLimitError
        {
            get { return (bool)GetValue(HasUpperLimitErrorProperty); }
            set { SetValue(HasUpperLimitErrorProperty, value); }
        }

        /// <summary>
        /// Unlike the string-typed entry values, MinMinweigh and MaxMinweigh are doubles. Both
        /// default to 0.0, so the pair reads as the range 0 to 0 until both are set.
        /// </summary>
        public static readonly DependencyProperty MinMinweighProperty =
        DependencyProperty.Register("MinMinweigh",
           typeof(double),
           typeof(MinWeighEntryControl),
           new FrameworkPropertyMetadata(0.00));

        public double MinMinweigh
        {
            get { return (double)GetValue(MinMinweighProperty); }
            set { SetValue(MinMinweighProperty, value); }
        }

        public static readonly DependencyProperty MaxMinweighProperty =
        DependencyProperty.Register("MaxMinweigh",
           typeof(double),
           typeof(MinWeighEntryControl),
           new FrameworkPropertyMetadata(0.00));

        public double MaxMinweigh
        {
            get { return (double)GetValue(MaxMinweighProperty); }
            set { SetValue(MaxMinweighProperty, value); }
        }

        #endregion Dependency properties

        #region Properities

        /// <summary>
        /// This is a public field, not a dependency property, so it cannot be a binding target and
        /// changing it raises no notification.
        /// </summary>
        public string UserControlName = "";

        /// <summary>
        /// IDataErrorInfo.Error is get-only and initialized to empty, so the object-level error
        /// text is always empty.
        /// </summary>
        public string Error { get ; } = "";
        #endregion Properties

        #region Constructor

        /// <summary>
        /// InitializeComponent builds the control's content from the markup half of this partial
        /// class.
        /// </summary>
        public MinWeighEntryControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// The indexer ignores columnName. It returns null, meaning no error, while
        /// Validation.HasError is false on this control, and returns the same fixed message for
        /// every column once it is true. HasError turns true when a binding whose target is this
        /// control fails one of its validation rules.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (!System.Windows.Controls.Validation.GetHasError(this))
                    return null;
                else return "UserControl has Error";
            }
        }
        #endregion Methods
    }
}
