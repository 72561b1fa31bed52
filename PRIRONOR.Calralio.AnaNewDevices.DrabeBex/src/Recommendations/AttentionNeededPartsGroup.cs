/*
 * Holds the list of parts flagged for attention and the rules each entry must follow. The group is
 * the XML root, and every item is written as a Part element. AddItem_Get appends a blank item,
 * which the caller then fills through its validating setters. Each item raises a change
 * notification only when a value actually changes. Its setters reject input by throwing
 * ArgumentException, so callers must be ready to catch it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Xml.Serialization;


    [XmlRoot("AttentionNeededParts")]
    public class AttentionNeededPartsGroup
    {
        public const int MaxItems = 20;
        /// <summary>
        /// Each entry is serialized as its own Part element directly under the root, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Part")]
        public ObservableCollection<AttentionNeededPartsItem> Items { get; set; }

        /// <summary>
        /// Returns the new empty item after it has been added to Items, so edits made to it show up
        /// in the collection. Items must be set before this is called.
        /// </summary>
        public AttentionNeededPartsItem AddItem_Get()
        {
            var newItem = new AttentionNeededPartsItem();
            Items.Add(newItem);            
            return newItem;
        }
    }

    /// <summary>
    /// RecommendedAction and PartName are kept as a pair: clearing one while the other holds text
    /// throws. PartName and RecommendationRemarks are limited to _maxLength (50) characters and
    /// reject the listed path and markup characters.
    /// </summary>
    public class AttentionNeededPartsItem : ObservableObject
    {
        private const int _maxLength = 50;
        private string _recommendedAction;
        private string _partName;
        private string _recommendation;

        public string RecommendedAction
        {
            get => _recommendedAction;
            set
            {
                // Setting text is always allowed here. Only emptying the action while a part name
                // exists is rejected.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_partName))
                {
                    _recommendedAction = value;
                    throw new ArgumentException(
                        string.Format(PRIRONOR.Calralio.Balance.Properties.Text.Bothfieldsemptyorbothfieldsfilled));
                }

                if (value != _recommendedAction)
                {
                    _recommendedAction = value;
                    RaisePropertyChanged(nameof(RecommendedAction));
                }
            }
        }

        public string PartName
        {
            get => _partName;
            set
            {
                // This check runs first, so an overlong name reports the length error even if it
                // also contains forbidden characters. A null value skips the check because the
                // lifted comparison is false.
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(
                        string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_recommendedAction))
                {
                    _partName = value;
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Balance.Properties.Text.Bothfieldsemptyorbothfieldsfilled));
                }

                // Null or empty names skip the character check. Any single listed character, such
                // as a slash, rejects the whole value.
                if (!string.IsNullOrEmpty(value) && value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.NotAllowedCharacters);
                }

                if (value != _partName)
                {
                    _partName = value;
                    RaisePropertyChanged(nameof(PartName));
                }
            }
        }

        public string RecommendationRemarks
        {
            get => _recommendation;
            set
            {
                // Remarks have no pairing rule and may stay empty whatever the other fields hold.
                // A 51-character remark fails here.
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                if (value != null && value.Length > 0 && value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.NotAllowedCharacters);
                }

                if (value != _recommendation)
                {
                    _recommendation = value;
                    RaisePropertyChanged(nameof(RecommendationRemarks));
                }
            }
        }
    }
}
