/*
 * Holds a micrometer's three accuracy fields as validatable string wrappers and moves values
 * between those wrappers and a MicrometerReferenceRecord. InitializeData builds one inner number
 * property per field and wraps each, forwarding every wrapper change as one notification from this
 * object; it must run before Properties, HasError or any UpdateData is used, since _properties is
 * null until then. Values come in by reflection on each inner property's XmlAttributeName, or from
 * another instance's NewValue matched by PropertyName. They go out the same way through
 * GetMicrometerReferenceRecord. Each update writes the inner property first and then calls Reset
 * on its wrapper.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    /// <summary>
    /// Accuracy values of a micrometer (span of error, repeatability and resolution), held as
    /// strings with a range of 0 to 100.
    /// </summary>
    public class MicrometerReferenceData : ObservableObject
    {
        #region [ Private Members ]
        /// <summary>
        /// Inner properties; each wrapper in _properties reaches one of these through its Property
        /// member, which is where UpdateData writes values.
        /// </summary>
        List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();
        #endregion

        #region [ Public Properties ]
        IReadOnlyList<IValidatableDataProperty> _properties;
        public IReadOnlyList<IValidatableDataProperty> Properties
        {
            get { return _properties; }
        }

        public bool HasError
        {
            // Throws if InitializeData has not run, because Properties is still null.
            get { return this.Properties.Any(x => x.HasErrors); }
        } 
        #endregion

        #region [ Constructor ]
        /// <summary>
        /// Initialise only once, because _dataList is appended to on every call.
        /// </summary>
        public void InitializeData(MicrometerReferenceRecord micrometerReferenceRecord)
        {
            // The second argument is the XmlAttributeName and must equal a
            // MicrometerReferenceRecord property name, since values are read and written by
            // reflection on that name; a mismatched name is skipped without an error.
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:SpanOfErrorUM", "SpanOfError", false, micrometerReferenceRecord.SpanOfError,0M,100M, 0, false));
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:RepeatabilityUM", "Repeatability", false, micrometerReferenceRecord.Repeatability, 0M, 100M, 0, false));
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:ResolutionUM", "Resolution", false, micrometerReferenceRecord.Resolution, 0M, 100M, 0, false));

            List<CalibrationToolSingleStringProperty> list = new List<CalibrationToolSingleStringProperty>();

            foreach (var item in _dataList)
            {
                // The cast requires every entry to be a CalibrationToolBaseStringProperty and
                // throws for any other type.
                var singleData = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)item);
                singleData.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);

                list.Add(singleData);
            }
            // A second call appends three more entries, so _dataList then has six and _properties
            // six wrappers with repeated PropertyNames, and the copy in
            // UpdateData(MicrometerReferenceData) reads only the first match.
            _properties = list;
        }

        protected virtual void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Subscribers receive the fixed name Data_PropertyChanged, not the name of the field
            // that changed.
            this.RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// Blank values, unlike UpdateData(), which supplies working defaults.
        /// </summary>
        public void InitializeData()
        {
            MicrometerReferenceRecord micrometerReferenceRecord = new MicrometerReferenceRecord()
            {
                SpanOfError = String.Empty,
                Repeatability = String.Empty,
                Resolution = String.Empty,
            };

            InitializeData(micrometerReferenceRecord);
        }
        #endregion

        #region [ Methods ]
        /// <summary>
        /// Default accuracy for a new tool: span of error 6, repeatability 2 and resolution 1, in
        /// the units named by the display keys.
        /// </summary>
        public void UpdateData()
        {
            MicrometerReferenceRecord micrometerReferenceRecord = new MicrometerReferenceRecord()
            {
                SpanOfError = (6).ToString(),
                Repeatability = (2).ToString(),
                Resolution = (1).ToString(),
            };

            UpdateData(micrometerReferenceRecord);
        }

        /// <summary>
        /// A record member that is missing or not a string reaches UpdateValues as null; for the
        /// record built by UpdateData(), SpanOfError arrives as "6", Repeatability as "2" and
        /// Resolution as "1".
        /// </summary>
        private void UpdateData(MicrometerReferenceRecord micrometerReferenceRecord)
        {
            foreach (var item in _properties)
            {
                // Only InitializeData assigns _properties, and it fills it solely with
                // CalibrationToolSingleStringProperty, so this check passes for every entry.
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var correspondingProperty = (CalibrationToolBaseStringProperty)singleData.Property;
                    var correspondingValue = micrometerReferenceRecord.GetType().GetProperty(correspondingProperty.XmlAttributeName)?.GetValue(micrometerReferenceRecord) as string;
                    correspondingProperty.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
            }
        }

        /// <summary>
        /// The source must carry the same PropertyName set, or First throws.
        /// </summary>
        public void UpdateData(MicrometerReferenceData micrometerReferenceData)
        {
            foreach (var item in _properties)
            {
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var property = (CalibrationToolBaseStringProperty)singleData.Property;
                    // Takes the source's pending NewValue, so unsaved edits on the source are
                    // copied too; the cast requires the source wrapper to be a
                    // SingleStringBaseProperty.
                    string correspondingValue = ((SingleStringBaseProperty)micrometerReferenceData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;
                    property.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
            }
        }

        /// <summary>
        /// Throws before InitializeData because _properties is null; a field whose XmlAttributeName
        /// has no record member leaves that member at its default.
        /// </summary>
        public MicrometerReferenceRecord GetMicrometerReferenceRecord()
        {
            MicrometerReferenceRecord micrometerReferenceRecord = new MicrometerReferenceRecord();
            var type = micrometerReferenceRecord.GetType();

            foreach (var item in _properties)
            {
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var correspondingProperty = (CalibrationToolBaseStringProperty)singleData.Property;
                    type.GetProperty(correspondingProperty.XmlAttributeName)?.SetValue(micrometerReferenceRecord, correspondingProperty.NewValue);
                }
            }

            // Stores a culture-neutral decimal point so the file reads the same under any culture;
            // for example "1,5" under a comma culture is saved as "1.5". Throws if a value is
            // null.
            micrometerReferenceRecord.SpanOfError = micrometerReferenceRecord.SpanOfError.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            micrometerReferenceRecord.Repeatability = micrometerReferenceRecord.Repeatability.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            micrometerReferenceRecord.Resolution = micrometerReferenceRecord.Resolution.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");

            return micrometerReferenceRecord;
        } 
        #endregion
    }
}
