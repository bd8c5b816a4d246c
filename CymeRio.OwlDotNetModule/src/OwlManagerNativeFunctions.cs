/*
 * Declares the P/Invoke entry points into OwlManager.dll, which cover logging at four levels,
 * reporting SQL text, and starting, ending, clearing and querying a worker.
 */
using System.Security;
using System.Runtime.InteropServices;   

namespace CymeRio.OwlDotNetModule
{
 /// <summary>
 /// This attribute skips the runtime's per-call stack walk for unmanaged code permission.
 /// </summary>
 [SuppressUnmanagedCodeSecurity]
public class OwlManagerNativeFunctions
{
    /// <summary>
    /// Every import shares this name, and the library is loaded on first call.
    /// </summary>
    internal const string cLibrary = "OwlManager.dll";

    /// <summary>
    /// Unicode marshals string arguments as UTF-16.
    /// </summary>
    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void LogSQLData(string sqlStatement);

    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void logError(string param);

    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void logWarn(string param);

    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void logInfo(string param);

    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void logDebug(string param);

    [DllImport(cLibrary, CallingConvention = CallingConvention.StdCall)]
    internal static extern void workerClear();

    [DllImport(cLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    internal static extern void workerStart(string userAddress);

    [DllImport(cLibrary, CallingConvention = CallingConvention.StdCall)]
    internal static extern void workerEnd();

    /// <summary>
    /// U1 reads the return as a single byte rather than a four-byte Win32 BOOL.
    /// </summary>
    [DllImport(cLibrary, CallingConvention = CallingConvention.StdCall)]
    [return : MarshalAs(UnmanagedType.U1)]
    internal static extern bool isWorkerStarted();

}
}
