/*
 * Decodes a bit mask from the balance into the value-release options it flags, bits 0 to 4 each
 * naming one option, listed in bit order.
 */
using System.Linq;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Cast methods related to balance value releases
    /// </summary>
    public static class ValueReleases
    {
        /// <summary>
        /// Get the list of value releases.
        /// </summary>
        /// <param name="valueReleases">value releases from balance</param>
        public static System.Collections.Generic.IList<ValueRelease> GetValueReleases(int valueReleases)
        {
            System.Collections.Generic.List<ValueRelease> displayList
                = new System.Collections.Generic.List<ValueRelease>();
            // The byte cast keeps only bits 0 to 7 and BitArray enumerates them from bit 0, so
            // index i is bit i; 24 (binary 11000) gives Reliably and VeryReliably.
            var intList
                = new System.Collections.BitArray(new byte[] { (byte)valueReleases })
                    .Cast<bool>()
                    .Select(bit => (bit == false) ? 0 : 1).ToArray();

            for (int i = 0; i < intList.Length; i++)
            {
                if (intList[i] == 1)
                {
                    switch(i)
                    {
                        case 0:
                            displayList.Add(ValueRelease.VeryFast);
                            break;
                        case 1:
                            displayList.Add(ValueRelease.Fast);
                            break;
                        case 2:
                            displayList.Add(ValueRelease.ReliablyAndFast);
                            break;
                        case 3:
                            displayList.Add(ValueRelease.Reliably);
                            break;
                        case 4:
                            displayList.Add(ValueRelease.VeryReliably);
                            break;
                        // Bits 5 to 7 have no option and are skipped, as is everything above bit 7
                        // lost in the cast, so 256 yields an empty list.
                        default:
                            break;
                    }
                }
            }
            // The list is empty, not null, when nothing maps.
            return displayList;
        }
    }
}
