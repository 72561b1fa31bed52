/*
 * Precision alibi memory that passes the SICS client, the balance and the fixed character 'F' to
 * the shared base.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Precision
{
    public class AlibiMemory : DaVinci.AlibiMemory
    {
        public AlibiMemory(ISicsClient sicsClient, IModularBalance balance) : base(sicsClient, balance, 'F')
        {
         }
    }
}
