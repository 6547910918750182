using System;
using System.Runtime.InteropServices;

#region Enums & Structs
/// <summary>
/// Bit values follow the COM CLSCTX flags and must match them exactly.
/// </summary>
[Flags]
internal enum CLSCTX : uint
{
    INPROC_SERVER = 0x1,
    INPROC_HANDLER = 0x2,
    LOCAL_SERVER = 0x4,
    INPROC_SERVER16 = 0x8,
    REMOTE_SERVER = 0x10,
    INPROC_HANDLER16 = 0x20,
    RESERVED1 = 0x40,
    RESERVED2 = 0x80,
    RESERVED3 = 0x100,
    RESERVED4 = 0x200,
    NO_CODE_DOWNLOAD = 0x400,
    RESERVED5 = 0x800,
    NO_CUSTOM_MARSHAL = 0x1000,
    ENABLE_CODE_DOWNLOAD = 0x2000,
    NO_FAILURE_LOG = 0x4000,
    DISABLE_AAA = 0x8000,
    ENABLE_AAA = 0x10000,
    FROM_DEFAULT_CONTEXT = 0x20000,
    ACTIVATE_32_BIT_SERVER = 0x40000,
    ACTIVATE_64_BIT_SERVER = 0x80000,
}

/// <summary>
/// Field order and types must match the native MSG layout for marshalling.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct MSG
{
    public IntPtr hWnd;
    public UInt32 message;
    public IntPtr wParam;
    public IntPtr lParam;
    public UInt32 time;
    public POINT pt;
}

[Flags]
internal enum REGCLS : uint
{
    SINGLEUSE = 0,  // CLSCTX_LOCAL_SERVER only
    MULTIPLEUSE = 1,  // MULTIPLE use, CLSCTX_LOCAL_SERVER only
    MULTI_SEPARATE = 2,  // multiple use, separate control over each context
    SUSPENDED = 4,  // register it as suspended, will be activated when app calls CoResumeClassObjects
    SURROGATE = 8,  // must be used in combination with MULTIPLEUSE or SINGLEUSE
}
#endregion

#region COM Interfaces

/// <summary>
/// The GUID is the fixed COM identity of IClassFactory; the method order defines the vtable slots.
/// </summary>
[ComImport(), ComVisible(false),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
Guid("00000001-0000-0000-C000-000000000046")]
interface IClassFactory
{
    [PreserveSig]
    int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

    [PreserveSig]
    int LockServer(bool fLock);
}
#endregion

namespace EDatevReplicatorSDDInterop
{
    #region IOleMessageFilter

    /// <summary>
    /// The GUID and method order must match the COM IOleMessageFilter vtable. PreserveSig returns
    /// the raw values to COM instead of turning them into exceptions.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(
          int dwCallType,
          //Pointer to the ITask Interface
          System.IntPtr hTaskCaller,
          int dwTickCount,
          //Pointer to an interface with data about the received call
          System.IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(
          // Pointer to the ITask Interface
          System.IntPtr hTaskCallee,
          int dwTickCount,
          int dwRejectType);

        [PreserveSig]
        int MessagePending(
          // Pointer to the ITask Interface
          System.IntPtr hTaskCallee,
          int dwTickCount,
          int dwPendingType);
    }//IOleMessageFilter

    /// <summary>
    /// Class that implements the IOleMessageFilter
    /// interface
    /// </summary>
    class MessageFilter : IOleMessageFilter
    {
        #region API Declarations

        /// <summary>
        /// A message filter only applies to the calling single-threaded apartment thread. The
        /// return code is ignored by both callers.
        /// </summary>
        [DllImport("Ole32.dll")]
        private static extern
        int CoRegisterMessageFilter(IOleMessageFilter newFilter,
                                   out IOleMessageFilter oldFilter);

        #endregion

        #region Registering and Revoking

        /// <summary>
        /// Registers this class as the active filter
        /// </summary>
        public static void Register()
        {
            // The previous filter is thrown away, so Revoke does not restore it but removes the
            // filter entirely.
            IOleMessageFilter newFilter = new MessageFilter();
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter,out oldFilter);
        }//Register

        /// <summary>
        /// Revokes the registration of this class
        /// </summary>
        public static void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(null,out oldFilter);
        }//Revoke

        #endregion

        #region IOleMessageFilter Members

        /// <summary>
        /// Accepts every incoming call.
        /// </summary>
        int IOleMessageFilter.HandleInComingCall(
          int dwCallType,
          System.IntPtr hTaskCaller,
          int dwTickCount,
          System.IntPtr lpInterfaceInfo)
        {
            // SERVERCALL_ISHANDLED
            return 0;
        }//HandleInComingCall

        int IOleMessageFilter.RetryRejectedCall(
          System.IntPtr hTaskCallee,
          int dwTickCount,
          int dwRejectType)
        {
            // SERVERCALL_RETRYLATER
            if (dwRejectType == 2)
            {
                // Retry the thread call immediately if return >=0 & 
                // <100
                return 99;
            }//if
            // Too busy; cancel call
            return -1;
        }// RetryRejectedCall

        /// <summary>
        /// Returning 2 keeps waiting without dispatching pending messages.
        /// </summary>
        int IOleMessageFilter.MessagePending(
          System.IntPtr hTaskCallee,
          int dwTickCount,
          int dwPendingType)
        {
            //Continue waiting for the reply
            return 2;
        }//MessagePending

        #endregion
    }//MessageFilter
    #endregion
}// end namespace
