/*
 * Ethernet variant that inherits every command from BaseDeviceCommunication and whose
 * IsDeviceDetected returns false in every case.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.EthernetCommunication
{
    public class EthernetDeviceCommunication : BaseDeviceCommunication
    {
        #region Constructors

        public EthernetDeviceCommunication(ICore core) : base(core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
        }

        #endregion

        public override bool IsDeviceDetected()
        {
            return false;
        }
    }
}
