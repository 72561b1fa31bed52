/*
 * Extends a tolerance profile with a minimum-weigh flag, a calibration certificate id and a name
 * to use when the profile is saved under a new name. All three mark the profile modified when they
 * change, but only HasMinWeigh raises a change notification of its own.
 */
using System;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ToleranceProfileExtended : ToleranceProfile, IToleranceProfileExtended
    {
        private bool _hasMinWeigh;
        /// <summary>
        /// Both strings start empty rather than null.
        /// </summary>
        private string _calibrationCertivicateId = "";
        private string _newToleranceProfileName = "";

        public ToleranceProfileExtended(UInt64 id) : base(id)
        {
        }

        public bool HasMinWeigh
        {
            get
            {
                return _hasMinWeigh;
            }
            set
            {
                if (value != _hasMinWeigh)
                {
                    _hasMinWeigh = value;
                    RaisePropertyChanged();
                    IsModified = true;
                }
            }
        }

        public string CalibrationCertivicateId
        {
            get
            {
                return _calibrationCertivicateId;
            }
            set
            {
                if (value != _calibrationCertivicateId)
                {
                    _calibrationCertivicateId = value;
                    IsModified = true;
                }
            }
        }

        public string NewToleranceProfileName
        {
            get
            {
                return _newToleranceProfileName;
            }
            set
            {
                if (value != _newToleranceProfileName)
                {
                    _newToleranceProfileName = value;
                    // The manager's extended SaveToleranceProfileAsync sends this value, not Name,
                    // as the profile name.
                    IsModified = true;
                }
            }
        }
    }
}
