/*
 * Holds one attention-needed part row and validates text as it is set, rejecting bad input by
 * throwing ArgumentException. Part name and remarks are limited to 50 characters and may not
 * contain the listed path and markup characters. Part name and recommended action also follow an
 * either-both-or-neither rule, and each setter raises PropertyChanged only when the stored value
 * changes.
 */
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations
{
    public class AttentionNeededPartsItem : ObservableObject
    {
        const int _maxLength = 50;

        private string _recommendedAction;
        private string _partName;
        private string _recommendation;

        public string RecommendedAction
        {
            get { return _recommendedAction; }
            set
            {
                // Clearing the action while a part name is present stores the empty value and then
                // throws, so the field holds the cleared value and no change notice is raised;
                // setting an action while the part name is empty is not refused here.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_partName))
                {
                    _recommendedAction = value;
                    throw new System.ArgumentException(string.Format(BalanceText.Bothfieldsemptyorbothfieldsfilled));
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
            get { return _partName; }
            set
            {
                // Length is checked first, so a 60-character name is refused before the character
                // check or the pairing rule runs.
                if (value?.Length > _maxLength)
                {
                    throw new System.ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                // Same pairing rule as RecommendedAction: an empty name is stored and then refused
                // only when an action is already set, and with both empty the change goes through.
                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(_recommendedAction))
                    {
                        _partName = value;
                        throw new System.ArgumentException(string.Format(BalanceText.Bothfieldsemptyorbothfieldsfilled));
                    }
                }
                else if (value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    // Reached only for a non-empty name containing a listed character, for example
                    // "Valve/Seal".
                    throw new System.ArgumentException(BalanceText.NotAllowedCharacters);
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
            get { return _recommendation; }
            set
            {
                if (value?.Length > _maxLength)
                {
                    throw new System.ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                // Remarks have no pairing rule, and an empty or null value skips the character
                // check.
                if (!string.IsNullOrEmpty(value) && value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    throw new System.ArgumentException(BalanceText.NotAllowedCharacters);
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
