using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// One setting of a settings report: the value read from the balance and, once the report
    /// moved on, the as-found and as-left values. Editable items offer their ValueOptions; the
    /// first option is the "select or type" prompt, so a value equal to it is no answer.
    /// </summary>
    [XmlRoot("Item")]
    public class SettingsItem : ObservableObject
    {
        /// <summary>
        /// The "not available" answer, a translatable key.
        /// </summary>
        public const string NaValue = "Balance:NA";

        private string _valueAsLeft;
        private bool _asFoundAsLeftValuesAreDifferent;

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlAttribute("ValueAsFound")]
        public string ValueAsFound { get; set; }

        /// <summary>
        /// With DoComparison set, an as-left value that differs from the as-found value is kept,
        /// marked and reported by AsFoundAsLeftValuesAreDifferentException.
        /// </summary>
        [XmlAttribute("ValueAsLeft")]
        public string ValueAsLeft
        {
            get { return _valueAsLeft; }
            set
            {
                _valueAsLeft = value;
                RaisePropertyChanged();
                AsFoundAsLeftValuesAreDifferent = DoComparison && value != null && ValueAsFound != null && value != ValueAsFound;
                if (AsFoundAsLeftValuesAreDifferent)
                {
                    throw new AsFoundAsLeftValuesAreDifferentException(Key);
                }
            }
        }

        [XmlElement("ValueOption")]
        public List<string> ValueOptions { get; set; }

        [XmlAttribute("IsEditable")]
        public bool IsEditable { get; set; }

        public bool ShouldSerializeIsEditable() => IsEditable;

        /// <summary>
        /// The prompt an editable item starts with.
        /// </summary>
        [XmlIgnore]
        public string DefaultValue => ValueOptions?.FirstOrDefault();

        /// <summary>
        /// On unless a report turns it off; the merges write the as-left values into the as-found
        /// items and count on it.
        /// </summary>
        [XmlIgnore]
        public bool DoComparison { get; set; } = true;

        [XmlIgnore]
        public bool AsFoundAsLeftValuesAreDifferent
        {
            get { return _asFoundAsLeftValuesAreDifferent; }
            set
            {
                _asFoundAsLeftValuesAreDifferent = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(AsLeftValueHasError));
            }
        }

        /// <summary>
        /// An as-left value that differs from the as-found one while they must agree.
        /// </summary>
        [XmlIgnore]
        public bool AsLeftValueHasError
        {
            get { return AsFoundAsLeftValuesAreDifferent; }
            set { AsFoundAsLeftValuesAreDifferent = value; }
        }

        internal SettingsItem Copy()
        {
            var copy = (SettingsItem)MemberwiseClone();
            copy.ValueOptions = ValueOptions?.ToList();
            return copy;
        }

        internal bool Equals(SettingsItem other)
        {
            return Key == other.Key && Label == other.Label && Value == other.Value &&
                   ValueAsFound == other.ValueAsFound && ValueAsLeft == other.ValueAsLeft;
        }
    }
}
