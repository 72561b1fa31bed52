/*
 * Makes serial taps for callers and keeps each one in an observable collection. It listens to the
 * core's state changes and empties that collection whenever the state becomes Disconnected or
 * Ready.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Core
{
    public class SerialTapService : ISerialInterfaceTapService
    {
        public ObservableCollection<ISerialInterfaceTap> Taps { get; } = new ObservableCollection<ISerialInterfaceTap>();
        private readonly ICore _core;

        public SerialTapService(ICore core)
        {
            _core = core;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            if (_core.CoreState == CoreState.Disconnected || _core.CoreState == CoreState.Ready)
            {
                // Clearing only drops the references held here. The taps are not disposed and keep
                // working for whoever holds them.
                Taps.Clear();
            }
        }

        /// <summary>
        /// The tap is returned as a plain ISerialInterface, so the caller can use it in place of
        /// the original while the traffic stays visible through Taps.
        /// </summary>
        public ISerialInterface CreateTappedProxy(ISerialInterface serialInterface)
        {
            SerialInterfaceTap tap = new SerialInterfaceTap(serialInterface);
            Taps.Add(tap);
            return tap;
        }
    }
}
