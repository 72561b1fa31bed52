/*
 * Declares the COM interop view of the Windows Firewall manager API. The manager gives the local
 * policy, the policy gives the current profile, and the profile gives its collection of globally
 * open ports, which adds and removes single open-port entries. All interfaces are declared dual,
 * so members are called through their vtable slots in declared order and also by DispId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;


namespace NetFwTypeLib
{
    /// <summary>
    /// These values are the IP protocol numbers: 6 for TCP and 17 for UDP. 256 lies outside the
    /// one-byte protocol range and is used here for "any".
    /// </summary>
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17,
        NET_FW_IP_PROTOCOL_ANY = 256
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa363810(v=vs.85).aspx
    /// </summary>
    public enum NET_FW_SCOPE_
    {
        /// <summary>
        /// The members are numbered implicitly from 0 to 3, in this order, so inserting or
        /// reordering a member changes the value sent to COM.
        /// </summary>
        NET_FW_SCOPE_ALL,
        NET_FW_SCOPE_LOCAL_SUBNET,
        NET_FW_SCOPE_CUSTOM,
        NET_FW_SCOPE_MAX
    };

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364725(v=vs.85).aspx (INetFwProfile)
    /// </summary>
    [ComImport, Guid("174A0DDA-E9F9-449D-993B-21AB667CA456"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwProfile
    {
        /// <summary>
        /// On a dual interface the order of declarations fixes the vtable slots, so members must
        /// not be reordered, inserted or removed without matching the COM definition.
        /// </summary>
        int Type { [DispId(1)] get; }

        bool FirewallEnabled { [DispId(2)] get; [DispId(2)] [param: In] set; }

        bool ExceptionsNotAllowed { [DispId(3)] get; [DispId(3)] [param: In] set; }

        bool NotificationsDisabled { [DispId(4)] get; [DispId(4)] [param: In] set; }

        bool UnicastResponsesToMulticastBroadcastDisabled { [DispId(5)] get; [DispId(5)] [param: In] set; }

        /// <summary>
        /// Marshalled as a COM interface but typed as object, so callers have to cast it or
        /// late-bind to use it.
        /// </summary>
        object RemoteAdminSettings { [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        object IcmpSettings { [DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// This collection is the entry point for port exceptions that apply to the whole profile.
        /// </summary>
        INetFwOpenPorts GloballyOpenPorts { [DispId(8)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364714%28v=vs.85%29.aspx (INetFwOpenPorts)
    /// </summary>
    [ComImport, Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwOpenPorts : IEnumerable
    {
        [DispId(1)]
        int Count { [DispId(1)] get; }
        /// <summary>
        /// The port object passed in must already carry its name, protocol and port number.
        /// </summary>
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwOpenPort Port);

        /// <summary>
        /// An entry is identified by the pair of port number and protocol, so two entries can share
        /// a port number if their protocols differ.
        /// </summary>
        [DispId(3)]
        void Remove([In] int portNumber, [In] NET_FW_IP_PROTOCOL_ ipProtocol);
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364706%28v=vs.85%29.aspx (INetFwOpenPort)
    /// </summary>
    [ComImport, Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwOpenPort
    {
        /// <summary>
        /// Strings cross the boundary as BSTRs, both read and written.
        /// </summary>
        [DispId(1)]
        string Name { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)]get; [DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)]set; }

        [DispId(2)]
        int IpVersion { [DispId(2)]get; [DispId(2)] [param: In]set; }

        [DispId(3)]
        NET_FW_IP_PROTOCOL_ Protocol { [DispId(3)]get; [DispId(3)] [param: In]set; }

        /// <summary>
        /// The port number is a plain int, and the declaration checks no range.
        /// </summary>
        [DispId(4)]
        int Port { [DispId(4)]get; [DispId(4)] [param: In]set; }

        /// <summary>
        /// Scope is one of the values of the scope enum above.
        /// </summary>
        [DispId(5)]
        NET_FW_SCOPE_ Scope { [DispId(5)]get; [DispId(5)] [param: In]set; }

        [DispId(6)]
        string RemoteAddresses { [DispId(6)] [return: MarshalAs(UnmanagedType.BStr)]get; [DispId(6)] [param: In, MarshalAs(UnmanagedType.BStr)]set; }

        [DispId(7)]
        bool Enabled { [DispId(7)]get; [DispId(7)] [param: In]set; }

    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364724%28v=vs.85%29.aspx (INetFwPolicy)
    /// </summary>
    [ComImport, Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwPolicy
    {
        /// <summary>
        /// This is the profile that is active at the moment the property is read.
        /// </summary>
        INetFwProfile CurrentProfile { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa366500%28v=vs.85%29.aspx (INetFwMgr)
    /// </summary>
    [ComImport, Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwMgr
    {
        /// <summary>
        /// Root of the chain: manager, then LocalPolicy, then CurrentProfile, then
        /// GloballyOpenPorts.
        /// </summary>
        INetFwPolicy LocalPolicy { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

}
