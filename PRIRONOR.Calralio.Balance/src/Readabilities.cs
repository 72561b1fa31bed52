/*
 * Decodes a bit mask from the balance into the readabilities it flags, mapping bits 0 to 9 to
 * readability values and returning them in bit order.
 */
using System;
using System.Linq;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Cast methods related to balance readabilities
    /// </summary>
    public static class Readabilities
    {

        /// <summary>
        /// Get the list of readabilities.
        /// </summary>
        /// <param name="readabilities">Readabilities from balance</param>
        /// <returns></returns>
        public static System.Collections.Generic.IList<Readability> GetReadabilities(int readabilities)
        {
            System.Collections.Generic.List<Readability> displayList = new System.Collections.Generic.List<Readability>();
            // Unlike the byte-cast decoders, the full 32-bit value is kept: BitConverter yields
            // four bytes in machine byte order, so on a little-endian machine BitArray index i
            // equals bit i of the int.
            var readabilitiesInBytes = BitConverter.GetBytes(readabilities);
            var intList = new System.Collections.BitArray(readabilitiesInBytes)
                    .Cast<bool>()
                    .Select(bit => (bit == false) ? 0 : 1).ToArray();
            // Order follows bit position, so 529 (bits 0, 4 and 9) gives R1D, R2D, R500D, and R2D
            // is listed after R1000D whenever both are set.
            for (int i = 0; i < intList.Length; i++)
            {
                if (intList[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            displayList.Add(Readability.R1D);
                            break;
                        case 1:
                            displayList.Add(Readability.R10D);
                            break;
                        case 2:
                            displayList.Add(Readability.R100D);
                            break;
                        case 3:
                            displayList.Add(Readability.R1000D);
                            break;
                        case 4:
                            displayList.Add(Readability.R2D);
                            break;
                        case 5:
                            displayList.Add(Readability.R5D);
                            break;
                        case 6:
                            displayList.Add(Readability.R20D);
                            break;
                        case 7:
                            displayList.Add(Readability.R50D);
                            break;
                        case 8:
                            displayList.Add(Readability.R200D);
                            break;
                        case 9:
                            displayList.Add(Readability.R500D);
                            break;
                        // Bits 10 to 31, including the sign bit of a negative value, match no case
                        // and are ignored.
                        default:
                            break;
                    }
                }
            }
            // An empty list comes back when none of bits 0 to 9 is set.
            return displayList;
        }
    }
}
