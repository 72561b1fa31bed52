/*
 * Collects strings to exclude from device information in a plain list that grows until it is
 * cleared.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Core
{
    public class DeviceInfoExclusionList : IDeviceInfoExclusionList
    {
        /// <summary>
        /// Returns the live list, so edits by the caller change it; duplicate entries are kept.
        /// </summary>
        public List<string> GetDeviceInfoExclusionList()
        {
            return _deviceInfoExclusionList;
        }

        public void AddExclusion(string exclusion)
        {
            _deviceInfoExclusionList.Add(exclusion);
        }

        public void ClearAllExclusions()
        {
            _deviceInfoExclusionList.Clear();
        }

        private readonly List<string> _deviceInfoExclusionList = new List<string>();

    }
}
