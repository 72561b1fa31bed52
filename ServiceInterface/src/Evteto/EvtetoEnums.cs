/*
 * Protobuf-generated enum types for file areas, method errors and method states. Each OriginalName
 * attribute keeps the member's name as written in the proto schema. DeviceFileSystem in IDevice.cs
 * takes its values from EFilesystem.
 */
using Google.Protobuf.Reflection;

namespace Evteto
{
    public enum EFilesystem
    {
        [OriginalName("kRoot")] KRoot = 0,
        [OriginalName("kExport")] KExport = 1,
        [OriginalName("kImport")] KImport = 2,
        [OriginalName("kLog")] KLog = 3,
        [OriginalName("kResults")] KResults = 4,
    }

    public enum EMethodError
    {
        [OriginalName("kNoError")] KNoError = 0,
        /// <summary>
        /// MethodError in IMethod.cs numbers these one higher (NoError = 1, Aborded = 2), so a
        /// plain numeric cast between the two enums does not line up.
        /// </summary>
        [OriginalName("kAborded")] KAborded = 1,
    }

    public enum EMethodState
    {
        [OriginalName("kNull")] KNull = 0,
        [OriginalName("kEnabled")] KEnabled = 1,
        [OriginalName("kRunning")] KRunning = 2,
        [OriginalName("kDone")] KDone = 3,
    }
}
