/*
 * Represents one replaced part as a name and number pair with change notification, and each setter
 * enforces the input rules before storing. A value may have at most 50 characters and must not
 * contain any character from a fixed blocked set. One field may not be cleared while the other
 * still holds text. Any rule that fails throws an ArgumentException carrying a localized message.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
    public class ReplacedPartsItem : ObservableObject
    {
        private const int _maxLength = 50;

        private string _partName;
        private string _partNumber;

        public string PartName
        {
            get => _partName;
            set
            {
                // A null value skips this check because the null-conditional Length gives null and
                // the comparison is false; 51 characters throws, 50 passes.
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(_partNumber))
                    {
                        // The empty value is stored before the throw, so the name is cleared even
                        // though the caller gets an exception and no change notice is raised.
                        _partName = value;
                        throw new ArgumentException(string.Format(Text.Bothfieldsemptyorbothfieldsfilled));
                    }
                }
                else if (value.IndexOfAny(new[] {'\\', '/', ':', '*', '?', '"', '|', '&', '<', '>'}) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                // Notifies only on a real change, so assigning the same value twice raises no
                // PropertyChanged.
                if (value != _partName)
                {
                    _partName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string PartNumber
        {
            get => _partNumber;
            set
            {
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }

                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(_partName))
                    {
                        // The order mirrors PartName: the number is cleared first, then the
                        // exception reports that both fields must be empty or both filled.
                        _partNumber = value;
                        throw new ArgumentException(string.Format(Text.Bothfieldsemptyorbothfieldsfilled));
                    }
                }
                else if (value.IndexOfAny(new[] {'\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>'}) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                if (value != _partNumber)
                {
                    _partNumber = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
