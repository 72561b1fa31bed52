/*
 * Checks a replaced part's name and number before storing them, and raises PropertyChanged only
 * when a stored value actually changes. Both setters run the same three checks in the same order:
 * at most 50 characters, no clearing of one field while the other is filled, and none of the
 * listed path and markup characters. The first check that fails throws ArgumentException.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    public class ReplacedPartsItem : ObservableObject
    {
        private string _partName;
        private string _partNumber;
        /// <summary>
        /// Upper bound used by both setters; a null value skips the length check.
        /// </summary>
        private const int _maxLength = 50;

        public string PartName
        {
            get
            {
                return _partName;
            }
            set
            {
                // Max. Text exceed check
                if (value != null  &&  value.Length  > _maxLength) 
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                // Empty + not empty check
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_partNumber))
                {
                    // Only the clearing direction is checked, so setting a name while the number
                    // is empty is accepted. Clearing the name while the number is filled stores
                    // the empty value before throwing, so the field stays cleared and no
                    // PropertyChanged is raised; clearing the number afterwards then passes its
                    // own check, and both fields end empty.
                    _partName = value;
                    throw new ArgumentException(string.Format(Text.Bothfieldsemptyorbothfieldsfilled));
                }

                 // Not allowed characters check
                if (!string.IsNullOrEmpty(value)  &&  value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                // Reached only when all checks pass; assigning the stored value again raises
                // nothing.
                if (value != _partName)
                {
                    _partName = value;
                    this.RaisePropertyChanged(nameof(PartName));
                }
            }
        }



        public string PartNumber
        {
            get
            {
                return _partNumber;
            }
            set
            {
                // Max. Text exceed check
                if (value != null && value.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                // Empty + not empty check
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_partName))
                {
                    // Works like the PartName setter: an empty number is stored before the throw
                    // while the name is filled.
                    _partNumber = value;
                    throw new ArgumentException(string.Format(Text.Bothfieldsemptyorbothfieldsfilled));
                }

                // Not allowed characters check
                if (!string.IsNullOrEmpty(value) && value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                if (value != _partNumber)
                {
                    _partNumber = value;
                    this.RaisePropertyChanged(nameof(PartNumber));
                }
            }
        }
    }
}
