/*
 * Represents one tolerance profile held on the balance, keyed by an Id fixed at construction. Each
 * editable property raises a change notification when it is set and marks the profile modified, so
 * callers can tell when local edits are pending. The manager resets IsModified after it copies
 * device values into a profile.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using System;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ToleranceProfile : ObservableObject, IToleranceProfile
    {
        private bool _isModified;
        private string _name;
        private UInt64 _calibrationId;
        private bool _isDefault;
        private IEnumerable<Unit> _allowedUnits;
        private WeighingSetting _weighingSetting;

        /// <summary>
        /// The manager uses Id 0 for profiles it creates locally.
        /// </summary>
        public ToleranceProfile(UInt64 id)
        {
            Id = id;
            // A WeighingSetting is created up front so its members can be written directly when
            // the profile is filled from a device reply.
            _weighingSetting = new WeighingSetting();
        }

        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                if (value != _isModified)
                {
                    _isModified = value;
                    RaisePropertyChanged();
                }
            }
        }

        public UInt64 Id { get; }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Unlike the other setters there is no equality check, so assigning the same name
                // still raises a notification and sets IsModified.
                _name = value;
                RaisePropertyChanged();
                IsModified = true;
            }
        }

        public UInt64 CalibrationId
        {
            get
            {
                return _calibrationId;
            }
            set
            {
                if (value != _calibrationId)
                {
                    _calibrationId = value;
                    RaisePropertyChanged();
                    IsModified = true;
                }
            }
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                if (value != _isDefault)
                {
                    _isDefault = value;
                    RaisePropertyChanged();
                    IsModified = true;
                }
            }
        }

        public IEnumerable<Unit> AllowedUnits
        {
            get
            {
                return _allowedUnits;
            }
            set
            {
                // This compares with the static object.Equals, so assigning null is allowed.
                // For sequences this is usually reference equality, so an
                // equal but new collection still counts as a change.
                if (!object.Equals(value, _allowedUnits))
                {
                    _allowedUnits = value;
                    RaisePropertyChanged();
                    IsModified = true;
                }
            }
        }

        public WeighingSetting WeighingSetting
        {
            get
            {
                return _weighingSetting;
            }
            set
            {
                if (value != _weighingSetting)
                {
                    // Writes to members of the current WeighingSetting bypass this setter, so they
                    // neither raise this notification nor set IsModified; only assigning another
                    // instance does.
                    _weighingSetting = value;
                    RaisePropertyChanged();
                    IsModified = true;
                }
            }
        }
    }
}
