/*
 * Holds one certificate reference, made of type, id and profile, serialized as attributes of an
 * Item element. Every setter rejects values over 30 characters and enforces an all-or-nothing
 * rule: clearing one field while another is still filled throws. Setting a non-empty value is
 * allowed while the others are empty, so the fields can be filled one at a time. Changes raise
 * PropertyChanged only when the stored value actually differs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    [XmlRoot("Item")]
    public class CertificateReferenceItem : ObservableObject
    {
        [XmlAttribute("Key")]
        public string Key { get; set; }

        /// <summary>
        /// True only when all three fields are null or empty; a half-filled item counts as not
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(CertificateType) && string.IsNullOrEmpty(CertificateId) && string.IsNullOrEmpty(ProfileUsed))
                {
                    return true;  
                }
                return false;
            }
        }
        
        /// <summary>
        /// Upper bound used in the length error message, whose lower bound is 0.
        /// </summary>
        private const int _maxLength = 30;
        private string _certificateType;
        private string _certificateId;
        private string _profileUsed;

        [XmlAttribute("CertificateType")]
        public string CertificateType
        {
            get { return _certificateType; }
            set
            {
                // For null, value?.Length is null and the lifted comparison is false, so null
                // passes the length check.
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionLengthRange, 0, _maxLength));
                }
                // The cleared value is stored before throwing, without a change notification.
                // Example: type "X" with id "1", then setting the type to "" leaves the type ""
                // and throws; IsEmpty stays false because the id is filled.
                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(_certificateId))
                    {
                        _certificateType = value;
                        throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                    }
                    else if (!string.IsNullOrEmpty(_profileUsed))
                    {
                        _certificateType = value;
                        throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                    }
                }
                // Raises a notification only for a real change, so assigning the same value again
                // is silent.
                if (value != _certificateType)
                {
                    _certificateType = value;
                    RaisePropertyChanged(nameof(CertificateType));
                }
            }
        }

        [XmlAttribute("CertificateId")]
        public string CertificateId
        {
            get { return _certificateId; }
            set
            {
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionLengthRange, 0, _maxLength));
                }
                // Same rule as for CertificateType: the empty value is stored, then the exception
                // is thrown, and PropertyChanged is not raised.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_certificateType))
                {
                    _certificateId = value;
                    throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                }
                else if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_profileUsed))
                {
                    _certificateId = value;
                    throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                }
                if (value != _certificateId)
                {
                    _certificateId = value;
                    RaisePropertyChanged(nameof(CertificateId));
                }
            }
        }

        [XmlAttribute("ProfileUsed")]
        public string ProfileUsed
        {
            get { return _profileUsed; }
            set
            {
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionLengthRange, 0, _maxLength));
                }
                // Same rule again, checked against the type first and then the id.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_certificateType))
                {
                    _profileUsed = value;
                    throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                }
                else if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_certificateId))
                {
                    _profileUsed = value;
                    throw new ArgumentException(string.Format(Text.Allfieldsemptyorallfieldsfilled));
                }
                if (value != _profileUsed)
                {
                    _profileUsed = value;
                    RaisePropertyChanged(nameof(ProfileUsed));
                }
            }
        }
        
        /// <summary>
        /// Shallow copy; the three fields are immutable strings, so the copy's values can change
        /// without affecting the original.
        /// </summary>
        internal CertificateReferenceItem Copy()
        {
            return (CertificateReferenceItem) MemberwiseClone();
        }

        /// <summary>
        /// Compares only the three certificate fields by ordinal string equality and ignores Key;
        /// other must be non-null.
        /// </summary>
        internal bool Equals(CertificateReferenceItem other)
        {
            if (CertificateType != other.CertificateType)
                return false;
            if (CertificateId != other.CertificateId)
                return false;
            if (ProfileUsed != other.ProfileUsed)
                return false;

            return true;
        }
    }
}
