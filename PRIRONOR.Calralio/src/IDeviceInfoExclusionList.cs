using System.Collections.Generic;
using PRIRONOR.Calralio.DeviceInfo;


namespace PRIRONOR.Calralio
{		
	/// <summary>
	/// Summary description for IDeviceInfoExclusionList.
	/// </summary>
	public interface IDeviceInfoExclusionList
	{
    /// <summary>
    /// Returns the Device Info Exclusion List.
    /// </summary>
    /// <returns></returns>
    List<string> GetDeviceInfoExclusionList();

    /// <summary>
    /// Adds an exclusion item to the Device Info Exclusion List.
    /// </summary>
    /// <param name="exclusion">Item to add.</param>
    void AddExclusion(string exclusion);

    /// <summary>
    /// Clear all exclusion items from the Device Info Exclusion List.
    /// </summary>
    void ClearAllExclusions();
  }
}
