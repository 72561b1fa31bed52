/*
 * Turns a bit mask read from the balance into the list of environment modes it flags, one mode per
 * set bit among bits 0 to 5, in ascending bit order.
 */
using System.Linq;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Cast methods related to the EnvironmentMode enum
    /// </summary>
    public static class EnvironmentModes
    {

        /// <summary>
        /// Get the list of EnvironmentMode.
        /// Usefull for binding etc.
        /// </summary>
        /// <param name="environmentModes">environmentmodes from the balance</param>
        public static System.Collections.Generic.IList<EnvironmentMode> GetEnvironmentModes(int environmentModes)
        {
            System.Collections.Generic.List<EnvironmentMode> displayList
                = new System.Collections.Generic.List<EnvironmentMode>();
            // Only the low eight bits survive the byte cast, and BitArray enumerates them from bit
            // 0 upward, so index i below is bit i; for example 37 (binary 100101) gives
            // VeryStable, Standard and Automatic.
            var intList
                = new System.Collections.BitArray(new byte[] { (byte)environmentModes })
                    .Cast<bool>()
                    .Select(bit => (bit == false) ? 0 : 1).ToArray();

            for (int i = 0; i < intList.Length; i++)
            {
                if (intList[i] == 1)
                {
                    // Bit i picks the mode; bits 6 and 7 match no case and are dropped, so 192
                    // yields an empty list.
                    switch (i)
                    {
                        case 0:
                            displayList.Add(EnvironmentMode.VeryStable);
                            break;
                        case 1:
                            displayList.Add(EnvironmentMode.Stable);
                            break;
                        case 2:
                            displayList.Add(EnvironmentMode.Standard);
                            break;
                        case 3:
                            displayList.Add(EnvironmentMode.Unstable);
                            break;
                        case 4:
                            displayList.Add(EnvironmentMode.VeryUnstable);
                            break;
                        case 5:
                            displayList.Add(EnvironmentMode.Automatic);
                            break;
                        default:
                            break;
                    }
                }
            }
            // The result is an empty list, never null, when no mapped bit is set.
            return displayList;
        }
    }
}
